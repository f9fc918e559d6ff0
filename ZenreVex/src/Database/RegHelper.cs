using System.Collections.Concurrent;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells regular players from fish by their base stats (PlayersBaseStatsRepository): a regular
    /// has played at least MinHands hands and put money in voluntarily in at most MaxVpip of his
    /// opportunities. The answer is kept per player until RemoveFromCache (auto-import calls it
    /// when the player's stats change).
    /// </summary>
    public class RegHelper : IRegHelper
    {
        public const int MinHands = 100;
        public const double MaxVpip = 0.3;

        private readonly ConcurrentDictionary<NicknameRoom, bool> cache = new ConcurrentDictionary<NicknameRoom, bool>();

        public bool IsReg(string nickname, Rooms room, GameTypeOption gameType)
        {
            return cache.GetOrAdd(nickname.ToNicknameRoom(room), x =>
            {
                PlayerBaseStatsData stats = Workflow.Get<PlayersBaseStatsRepository>().Get(x.Nickname, x.Room);
                return stats != null && stats.Hands >= MinHands && stats.VpipOpps > 0 && (double)stats.VpipCases / stats.VpipOpps <= MaxVpip;
            });
        }

        public void RemoveFromCache(NicknameRoom player)
        {
            bool removed;
            cache.TryRemove(player, out removed);
        }
    }
}
