/*
 * Builds a range report in two passes over the stored data. The first pass filters every player
 * from PlayersRepository by room, base stats range, reg or fish status and colour marker, and
 * reports its progress to the observer. The second pass takes each found player's statistics from
 * PsdCache and checks them against the compiled expression. It then sums the hands count and the
 * per-filter stats of the report's game type into one GameTypeStatData. Cancellation is checked
 * once per player in both passes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Builds a range report from the stored statistics: first finds the players of the report
    /// (room, base stats ranges, reg or fish, colour marker), then loads each found player's
    /// statistics (PsdCache) and adds the report's game type data of those that hit the expression
    /// (stats named by filter name, in percent) into one GameTypeStatData. A cancelled build gives
    /// the data added so far.
    /// </summary>
    public class RangeReportBuilder
    {
        private readonly IRangeReportBuildObserver observer;

        public RangeReportBuilder(IRangeReportBuildObserver observer)
        {
            this.observer = observer;
        }

        public Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken token)
        {
            // LongRunning asks the scheduler for a dedicated thread, since a build walks every
            // stored player.
            return Task<RangeReportResultData>.Factory.StartNew(() => BuildReport(report, token), TaskCreationOptions.LongRunning);
        }

        public RangeReportResultData BuildReport(RangeReport report, CancellationToken token)
        {
            string error;
            // A blank expression leaves null, so every found player is summed. Compile is given a
            // check that each name it meets matches a filter.
            var expression = string.IsNullOrWhiteSpace(report.Expression?.Value) ? null : report.Expression.Compile(x => FindFilter(x) != null, true, out error);
            var gameType = ConfigGameTypes.I.GetGameType(report.GameTypeOptionId);
            var baseStats = Workflow.Get<PlayersBaseStatsRepository>();

            observer.OnFindingPlayersStarted();
            var found = Workflow.Get<PlayersRepository>().GetAllPlayers().Where(player =>
            {
                // Once cancelled, the remaining players are rejected without calling the observer,
                // so the found list holds only the players checked before that.
                if (token.IsCancellationRequested)
                    return false;
                // A null Room matches players of any room.
                var hits = (report.Room == null || player.Player.Room == report.Room)
                           && report.BaseStatsRange.Hits(baseStats.Get(player.Player.Nickname, player.Player.Room))
                           && HitsRegFishAndMarker(report, player, gameType);
                observer.OnFindingPlayerProcessed();
                if (hits)
                    observer.OnPlayerFound();
                return hits;
            }).ToList();
            observer.OnFindingPlayersCompleted();

            var result = new RangeReportResultData
            {
                Data = new GameTypeStatData { GameTypeOptionId = report.GameTypeOptionId },
                PlayersFound = found.Count
            };
            observer.OnLoadingDataStarted();
            var psdCache = Workflow.Get<PsdCache>();
            foreach (var player in found)
            {
                if (token.IsCancellationRequested)
                    break;
                var psd = psdCache.GetPsd(player.Player);
                // The statistics object comes from a shared cache, so it stays locked while it is
                // read and summed.
                lock (psd)
                {
                    // Each name in the expression resolves to that filter's percent for this
                    // player. A player whose expression gives NaN or zero is skipped, and so is
                    // its OnPlayersDataLoaded call.
                    if (expression != null && !IsTrue(expression(name => GetStatPercent(psd, FindFilter(name), report.GameTypeOptionId))))
                        continue;
                    result.Data.HandsCount += psd.GameTypeDatas.FirstOrDefault(x => x.GameTypeOptionId == report.GameTypeOptionId)?.HandsCount ?? 0;
                    foreach (var pair in psd.FilterStatDatas)
                    {
                        // A key packs the game type id in its low 32 bits and the filter id in its
                        // high 32 bits: key (7 << 32) | 3 is filter 7 of game type 3.
                        if ((int)pair.Key != report.GameTypeOptionId)
                            continue;
                        var filterId = (int)(pair.Key >> 32);
                        StatData statData;
                        // The first player with a filter creates its StatData, and later players
                        // add to it.
                        if (!result.Data.FilterStatDatas.TryGetValue(filterId, out statData))
                            result.Data.FilterStatDatas[filterId] = statData = new StatData();
                        statData.AddData(pair.Value);
                    }
                }
                observer.OnPlayersDataLoaded();
            }
            observer.OnLoadingDataCompleted();
            return result;
        }

        /// <summary>The filter a statistical expression names; null for no such filter.</summary>
        public static Filter FindFilter(string name)
        {
            // Names match case-insensitively; with several matches, the first listed wins.
            return Workflow.Get<Repository<Filter>>().ListObjects.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool HitsRegFishAndMarker(RangeReport report, PlayerHandsData player, GameTypeOption gameType)
        {
            // Reg and fish both set (or neither) take every player.
            if (report.IsReg != report.IsFish)
            {
                // Only one of IsReg and IsFish is set here, so IsReg alone says which side is
                // kept: IsReg true keeps only the players the helper calls regs.
                var isReg = Workflow.Get<IRegHelper>().IsReg(player.Player.Nickname, player.Player.Room, gameType);
                if (isReg != report.IsReg)
                    return false;
            }

            // An empty id means there is no marker condition; otherwise a player without the
            // marker fails.
            if (report.ColorMarkerId != Guid.Empty)
            {
                var marker = Workflow.Get<IColorMarkersProvider>().GetMarker(player.Player, gameType).ColorMarker;
                if (marker == null || marker.Id != report.ColorMarkerId)
                    return false;
            }

            return true;
        }

        private static double GetStatPercent(PlayersStatisticsData psd, Filter filter, int gameTypeOptionId)
        {
            var statData = filter == null ? null : psd.GetFilterStatData(filter.Id, gameTypeOptionId);
            // Cases as a percent of opportunities: 15 cases of 60 give 25. No filter, no data or
            // zero opportunities give NaN, which IsTrue treats as false.
            return statData == null || statData.Opportunities == 0 ? double.NaN : statData.Cases * 100.0 / statData.Opportunities;
        }

        private static bool IsTrue(double value)
        {
            return !double.IsNaN(value) && value != 0;
        }
    }
}
