using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A note's content: the flow document as XAML without its hands, and the hands with the
    /// document offsets they stand at.
    /// </summary>
    [ProtoContract]
    public class NoteBoxData
    {
        [ProtoMember(1)]
        public string DocumentsXaml;

        [ProtoMember(2)]
        public List<NotedHand> NotedHands = new List<NotedHand>();
    }
}
