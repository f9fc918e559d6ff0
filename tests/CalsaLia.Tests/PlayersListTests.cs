/*
 * Checks PlayerInListViewModel rows against the cash and tournament filters, and RegHelper's rule
 * for marking a player as a reg. Row builds a row from cash hands and net won, a count of finished
 * tournaments, and optional base stats. The cash filter comes from its view model, which returns a
 * default filter until IsApplied is set. The reg test fills a PlayersBaseStatsRepository and
 * registers it before building a RegHelper.
 */
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The players list's rows against its cash and tournament filters, and the reg rule of the
    /// base stats. In the "Database" collection because RegHelper reads the registered repository.
    /// </summary>
    [Collection("Database")]
    public class PlayersListTests
    {
        /// <summary>
        /// Each finished tournament is recorded with OnFinishedTournament(5, 10). Null base stats
        /// stand for a player with no base stats.
        /// </summary>
        private static PlayerInListViewModel Row(string nickname, int cashHands, double netWon, int tournaments, PlayerBaseStatsData baseStats)
        {
            var data = new PlayerHandsData { Player = nickname.ToNicknameRoom(Rooms.PokerStars) };
            data.WinningsSummary.CashWinData.HandsCount = cashHands;
            data.WinningsSummary.CashWinData.NetWon = netWon;
            for (var i = 0; i < tournaments; i++)
                data.WinningsSummary.TournamentsWinData.OnFinishedTournament(5, 10);
            return new PlayerInListViewModel(data, baseStats, false);
        }

        [Fact]
        public void CashFilterTakesHandsNetWonAndBaseStatsOnlyWhenApplied()
        {
            // VPIP is 45/100 = 45% for loose and 20/100 = 20% for tight, against a 30% maximum.
            // Fresh has only 10 hands against a minimum of 100.
            var loose = Row("loose", 500, -20, 0, new PlayerBaseStatsData { VpipCases = 45, VpipOpps = 100, PfrCases = 5, Hands = 120 });
            var tight = Row("tight", 500, 30, 0, new PlayerBaseStatsData { VpipCases = 20, VpipOpps = 100, PfrCases = 15, Hands = 120 });
            var fresh = Row("fresh", 10, 1, 0, null);

            var filterVm = new PlayersCashFilterViewModel(new PlayersCashFilter());
            filterVm.HandsMinValue = 100;
            filterVm.BaseStatsRange.VpipMax = 30;
            // Not applied: everyone is listed.
            var filter = filterVm.GetDataFilter();
            Assert.True(filter.IsDefault());
            Assert.True(fresh.HitsFilter(filter));

            filterVm.IsApplied = true;
            filter = filterVm.GetDataFilter();
            Assert.False(loose.HitsFilter(filter));
            Assert.True(tight.HitsFilter(filter));
            Assert.False(fresh.HitsFilter(filter));

            // A net-won maximum of 0 rejects tight's +30.
            filterVm.NetWonMaxValue = 0;
            Assert.False(tight.HitsFilter(filterVm.GetDataFilter()));

            // The list keeps the filter in its settings.
            ConfigPlayersList.I.PlayersCashFilter = filterVm.GetDataFilter();
            ConfigPlayersList.I.Save();
            // The filter saved in the list's settings keeps the net-won cap after a reload.
            Assert.False(tight.HitsFilter(new ConfigPlayersList().Load().PlayersCashFilter));

            filterVm.ResetExecute();
            Assert.True(filterVm.GetDataFilter().IsDefault());
            // Reset returns VPIP to Range.ZeroToInf, the unbounded range.
            Assert.True(filterVm.GetDataFilter().BaseStatsRange.Vpip.Equals(Range.ZeroToInf));
        }

        [Fact]
        public void TournamentFilterHidesUnknownCountsOnlyWhenAsked()
        {
            var regular = Row("regular", 0, 0, 12, null);
            var unknown = Row("unknown", 0, 0, 0, null);
            var filter = new PlayersTournametnsFilter { IsApplied = true, TournametnsCountMinValue = 10, TournametnsCountMaxValue = 20 };

            Assert.True(regular.HitsFilter(filter));
            // A player with no tournament count still passes the 10–20 range until unknown counts
            // are hidden.
            Assert.True(unknown.HitsFilter(filter));

            filter.HideTournamentsCountMinUnknown = true;
            Assert.False(unknown.HitsFilter(filter));

            // Raising the minimum to 13 excludes a player with 12 tournaments.
            filter.TournametnsCountMinValue = 13;
            Assert.False(regular.HitsFilter(filter));
            // 12 tournaments each losing 5 of 10: -60.
            filter = new PlayersTournametnsFilter { IsApplied = true, NetWinUSDMinValue = -50 };
            // -60 is below the -50 minimum.
            Assert.False(regular.HitsFilter(filter));
        }

        [Fact]
        public void RegIsAPlayerWithEnoughHandsAndALowVpip()
        {
            var repository = new PlayersBaseStatsRepository();
            // Over MinHands hands, "reg" VPIPs on about one hand in five and "fish" on every
            // second hand. "newcomer" skips the first hand and so ends one hand short of MinHands.
            for (var i = 0; i < RegHelper.MinHands; i++)
            {
                repository.UpdateBaseStats("reg", Rooms.PokerStars, i % 5 == 0, false, true, false, false);
                repository.UpdateBaseStats("fish", Rooms.PokerStars, i % 2 == 0, false, true, false, false);
                if (i > 0)
                    repository.UpdateBaseStats("newcomer", Rooms.PokerStars, false, false, true, false, false);
            }
            // RegHelper reads the repository that is registered with Workflow.
            Workflow.RegisterInstance(repository);
            var regHelper = new RegHelper();

            Assert.True(regHelper.IsReg("reg", Rooms.PokerStars, null));
            Assert.False(regHelper.IsReg("fish", Rooms.PokerStars, null));
            Assert.False(regHelper.IsReg("newcomer", Rooms.PokerStars, null));
            // Hands count per room, so "reg" has no hands on PartyPoker.
            Assert.False(regHelper.IsReg("reg", Rooms.PartyPoker, null));
        }
    }
}
