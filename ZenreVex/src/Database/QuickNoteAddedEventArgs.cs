using System;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The player, the note group and the note of a quick note.
    /// </summary>
    public class QuickNoteAddedEventArgs
    {
        public Guid NoteGroupId;
        public NicknameRoom Player;
        public Note Note;
    }
}
