using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named group that notes are written in, such as "Preflop notes".
    /// </summary>
    [ProtoContract]
    public class NoteGroup
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string Title;
    }
}
