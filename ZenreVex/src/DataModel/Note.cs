using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One note about a player: its content, the note group it was written in, and the statistic
    /// filter of the cell it marks (0 for none).
    /// </summary>
    [ProtoContract]
    public class Note
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public DateTime DateWritten;

        [ProtoMember(3)]
        public Guid NoteGroupId;

        [ProtoMember(4)]
        public string NoteGroupName;

        [ProtoMember(5)]
        public NoteBoxData NoteBoxData;

        [ProtoMember(6)]
        public int FilterId;
    }
}
