using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// All notes about one player, newest first; saved as one file per player.
    /// </summary>
    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public List<Note> Notes = new List<Note>();

        public bool IsEmpty()
        {
            return Notes.Count == 0;
        }
    }
}
