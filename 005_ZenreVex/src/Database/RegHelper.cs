using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells regulars from fish by the player's base stats (PlayersBaseStatsRepository): a player
    /// with at least MinHands hands and a VPIP of at most MaxVpip is a reg; a player without stats
    /// or with fewer hands is a fish. The base stats are kept over all game types, so the game
    /// type does not change the answer.
    /// </summary>
    public class RegHelper : IRegHelper
    {
        public static int MinHands = 50;

        public static double MaxVpip = 30;

        private PlayersBaseStatsRepository playersBaseStatsRepository;

        public bool IsReg(string nickname, Rooms room, GameTypeOption gameType)
        {
            var repository = playersBaseStatsRepository ?? (playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>());
            var stats = repository.Get(nickname, room);
            return stats != null && stats.Hands >= MinHands && stats.Vpip <= MaxVpip;
        }
    }
}
