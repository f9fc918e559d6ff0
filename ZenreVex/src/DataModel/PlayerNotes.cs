using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// All notes written about one player, newest first.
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
            return Notes == null || Notes.Count == 0;
        }
    }
}
