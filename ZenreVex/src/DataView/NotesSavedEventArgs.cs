using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A player's notes were saved; FilterId names the stat cell the note was written on (0: a
    /// note of a note group).
    /// </summary>
    public class NotesSavedEventArgs
    {
        public NicknameRoom Player;
        public int FilterId;
        public PlayerNotes PlayerNotes;
    }
}
