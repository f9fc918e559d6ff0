using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The statistics of one player, or of several (an alias) put together.
    /// </summary>
    public static class AliasHelper
    {
        /// <summary>
        /// The players' statistics from the PsdCache: one player's own, several players' hands,
        /// winnings and tournaments joined into new statistics; null without players.
        /// </summary>
        public static Task<PlayersStatisticsData> GetPlayersPsdAsync(List<NicknameRoom> players)
        {
            return Task.Run(() => GetPlayersPsd(players));
        }

        public static PlayersStatisticsData GetPlayersPsd(List<NicknameRoom> players)
        {
            if (players.Count == 0)
                return null;

            var cache = Workflow.Get<PsdCache>();
            if (players.Count == 1)
                return cache.GetPsd(players[0]);

            var result = new PlayersStatisticsData();
            foreach (var psd in players.Select(cache.GetPsd))
            {
                lock (psd)
                {
                    result.TotalHandsCount += psd.TotalHandsCount;
                    result.HandsData.AddRange(psd.HandsData);
                    result.WinnningsSummary.CashWinData.Add(psd.WinnningsSummary.CashWinData);
                    result.WinnningsSummary.TournamentsWinData.Add(psd.WinnningsSummary.TournamentsWinData);
                    result.TournamentSummaries.Add(psd.TournamentSummaries);
                }
            }
            result.HandsData.Sort();
            return result;
        }
    }
}
