/*
 * Builds range reports from the statistics of two parsed heads-up hands and checks how players are
 * found and the report stored. The constructor sets up a fresh database and registers in Workflow
 * the two preflop filters, Call and Raise, along with the repositories the builder reads. The
 * first test builds stats through BuildStatsHelper and PsdCache, flushes the cache and loads the
 * players. It then runs RangeReportBuilder over an expression of filter names and saves the result
 * through RangeResearchDbService. Later steps narrow the same report by room, colour marker and a
 * VPIP range typed in its view model. The second test compiles statistical expressions against a
 * set of known stat names.
 */
using System;
using System.IO;
using System.Threading;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// A range report built from the statistics of stored hands (BuildStatsHelper, PsdCache), by a
    /// statistical expression over the filters, and saved in the database.
    /// </summary>
    [Collection("Database")]
    public class RangeReportBuildTests : TempStoreTest
    {
        /// <summary>
        /// Ids of the two filters the constructor registers; the report's stat data is read back by
        /// these same ids.
        /// </summary>
        private const int CallId = 1, RaiseId = 2;

        /// <summary>
        /// Each test gets a fresh, updated database with the large-objects table, so saved reports
        /// from other tests cannot leak in.
        /// </summary>
        public RangeReportBuildTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();

            var filters = new Repository<Filter>();
            // Cleared first so that exactly the Call and Raise filters exist for the expression to
            // name.
            filters.ListObjects.Clear();
            filters.ListObjects.Add(Preflop(CallId, "Call", ActionTypes.Call));
            filters.ListObjects.Add(Preflop(RaiseId, "Raise", ActionTypes.Raise));
            Workflow.RegisterInstance(filters);
            var groups = new Repository<FilterGroup>();
            groups.ListObjects.Clear();
            Workflow.RegisterInstance(groups);
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            Workflow.RegisterInstance(new TournamentInfoRepository());
            OwnDatabaseFixture.RegisterLicenseSender();
        }

        /// <summary>
        /// A filter that matches when the player's own preflop action is of the given type.
        /// </summary>
        private static Filter Preflop(int id, string name, ActionTypes type)
        {
            var filter = new Filter { Id = id, Name = name };
            filter.Streets.Add(new StreetFilterOptions { Street = Streets.Preflop, Actions = new System.Collections.Generic.List<ActionInFilter> { new ActionInFilter { Type = type, IsPlayersAction = true } } });
            return filter;
        }

        private static Hand Processed(string file, int id)
        {
            // Hand files sit under Data/Hands in the test output folder and are parsed as
            // PokerStars hands under the given id. They are processed before stats are built from
            // them.
            var hand = ParseManager.ParseHand(id, Rooms.PokerStars, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file)));
            hand.Process(null);
            return hand;
        }

        [Fact]
        public async System.Threading.Tasks.Task ReportTakesThePlayersOfTheExpressionAndIsSaved()
        {
            // Hand 1: Alice raises, Hero calls; hand 2: Hero limps, Alice checks.
            var cache = new PsdCache();
            Workflow.RegisterInstance(cache);
            var helper = new BuildStatsHelper(cache, new UnbuiltHandsProvider());
            var hand1 = Processed("stars_hu_1.txt", 1);
            helper.HandleHand(hand1);
            helper.HandleHand(Processed("stars_hu_2.txt", 2));
            // The cache is flushed so the built stats are written out before the players
            // repository loads them.
            cache.FlushAllItems();
            var baseStats = Workflow.Get<PlayersBaseStatsRepository>();
            baseStats.UpdateBaseStats("Alice", Rooms.PokerStars, true, true, true, false, false);
            baseStats.UpdateBaseStats("Hero", Rooms.PokerStars, true, false, true, true, true);
            baseStats.FlushChanges();
            var players = new PlayersRepository();
            players.Load();
            Workflow.RegisterInstance(players);
            // Both hands count toward Hero's cash winnings once the players are loaded.
            Assert.Equal(2, players.GetAllPlayers().Find(x => x.Player.Nickname == "Hero").WinningsSummary.CashWinData.HandsCount);

            var report = new RangeReport { Id = 21, GameTypeOptionId = hand1.GameTypeOption.Id, Room = Rooms.PokerStars };
            // Bracketed names refer to the filters registered in the constructor.
            report.Expression.Value = "[Raise] >= 50 and not [call] > 50";
            var observer = new RangeReportBuildObserver(players.PlayersCount);
            var data = await new RangeReportBuilder(observer).BuildReportAsync(report, CancellationToken.None);

            // Both players are found, though the observer reports only one player's data as
            // loaded.
            Assert.Equal(2, data.PlayersFound);
            Assert.Equal(1, observer.LoadedPlayers);
            Assert.Equal(2, data.Data.HandsCount);
            // Of the two hands, only hand 1 has a raise, so the Raise filter shows 1 case in 2
            // opportunities.
            Assert.Equal(1, data.Data.GetStatData(RaiseId).Cases);
            Assert.Equal(2, data.Data.GetStatData(RaiseId).Opportunities);

            var service = new RangeResearchDbService();
            // The header takes the report plus the found, processed-while-finding and loaded
            // counts, in that order.
            service.SaveReport(new RangeReportResult { Data = data, Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers) });
            // Read back by report id and game type, the stored data keeps its Raise opportunities.
            Assert.Equal(2, service.GetReportData(21, report.GameTypeOptionId, null).Data.GetOpportunities(RaiseId));

            // Another room finds nobody.
            report.Room = Rooms.PartyPoker;
            // Both hands were parsed as PokerStars hands, so nobody is found under PartyPoker.
            Assert.Equal(0, new RangeReportBuilder(new RangeReportBuildObserver(2)).BuildReport(report, CancellationToken.None).PlayersFound);

            // A colour marker set on Hero from his row of the players list: the marker filter finds him alone.
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(new ColorMarkersRepository(), new RegHelper_EveryoneFish()));
            var red = ConfigColorMarkers.I.ColorMarkers[2];
            new PlayerInListViewModel(players.GetAllPlayers().Find(x => x.Player.Nickname == "Hero"), null, false).MarkerAndNote.ColorMarker = red;
            report.Room = Rooms.PokerStars;
            report.ColorMarkerId = red.Id;
            // With the room restored and the marker id set, only the marked player, Hero, passes.
            Assert.Equal(1, new RangeReportBuilder(new RangeReportBuildObserver(2)).BuildReport(report, CancellationToken.None).PlayersFound);

            // A VPIP range typed into the window's boxes (Hero 50% after one more hand, Alice 100%) finds Hero alone.
            baseStats.UpdateBaseStats("Hero", Rooms.PokerStars, false, false, true, false, false);
            Workflow.RegisterInstance<IRangeResearchDbService>(service);
            Workflow.RegisterInstance(new Repository<PopupProfile>());
            Workflow.RegisterInstance(new Repository<RangeReport>());
            var viewModel = new RangeReportViewModel();
            // Id 22 is a different report from the saved one, and its room is left at its default.
            viewModel.SetModel(new RangeReport { Id = 22, GameTypeOptionId = report.GameTypeOptionId });
            viewModel.BaseStatsRange.VpipMax = 60;
            // The report is fetched by id rather than passed from the view model. So the VPIP
            // maximum typed into the box must already be stored on report 22 for only Hero to be
            // found.
            var found = new RangeReportBuilder(new RangeReportBuildObserver(2)).BuildReport(MultyEntityExtensions.GetEntity<RangeReport>(22), CancellationToken.None);
            Assert.Equal(1, found.PlayersFound);
        }

        [Fact]
        public void ExpressionRefusesUnknownStatsAndValuesWhereAConditionIsAsked()
        {
            string error;
            // Only VPIP counts as a known stat in these compiles.
            Func<string, bool> known = x => x == "VPIP";

            // Parentheses, arithmetic, equality and "or" all compile when the whole expression is
            // a condition.
            Assert.NotNull(new StatisticalExpression { Value = "([VPIP] + 5) * 2 > 60 or [VPIP] = 0" }.Compile(known, true, out error));
            Assert.Null(new StatisticalExpression { Value = "[PFR] > 3" }.Compile(known, true, out error));
            Assert.Contains("PFR", error);
            // With the second argument true, an expression that is only a value and not a
            // condition is refused. With false, the same text compiles (next line).
            Assert.Null(new StatisticalExpression { Value = "[VPIP] * 2" }.Compile(known, true, out error));
            Assert.NotNull(new StatisticalExpression { Value = "[VPIP] * 2" }.Compile(known, false, out error));
            // A comparison with nothing on its right side does not compile.
            Assert.Null(new StatisticalExpression { Value = "[VPIP] > " }.Compile(known, true, out error));

            var compiled = new StatisticalExpression { Value = "[VPIP] > 30 and [VPIP] <= 40" }.Compile(known, true, out error);
            // The compiled delegate takes a lookup from stat name to value and returns 1 for true,
            // 0 for false. 35 lies in (30, 40]; 45 does not.
            Assert.Equal(1, compiled(x => 35));
            Assert.Equal(0, compiled(x => 45));
            // A stat without value fails every comparison.
            Assert.Equal(0, compiled(x => double.NaN));
        }
    }
}
