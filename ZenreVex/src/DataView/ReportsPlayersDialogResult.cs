using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The players the user chose for the reports: one player or the players of an alias.
    /// </summary>
    public class ReportsPlayersDialogResult : IPlayersProvider
    {
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return Players;
        }
    }
}
