using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One note about a player: its text and noted hands (NoteBoxData), and where it belongs: a
    /// note group (by id, or by name for notes of another profile) or a stat cell (FilterId).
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

        /// <summary>
        /// The filter of the stat cell the note was written on; 0 for notes of a note group.
        /// </summary>
        [ProtoMember(5)]
        public int FilterId;

        [ProtoMember(6)]
        public NoteBoxData NoteBoxData;
    }
}
