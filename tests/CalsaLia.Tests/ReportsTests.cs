using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Reports, sessions and the win graph over Hero's hands imported through the light import and
    /// built into his statistics (Data/Hands/stars_reports.txt: NL2 6-max, 15.01.2020 BB -0.14 at
    /// showdown and BTN +0.03; 16.01.2020 SB -0.01 and BB +0.07 at showdown).
    /// </summary>
    [Collection("Database")]
    public class ReportsTests
    {
        private static readonly NicknameRoom Hero = "Hero".ToNicknameRoom(Rooms.PokerStars);

        public ReportsTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();
            var filters = new Repository<Filter>();
            filters.ListObjects.Clear();
            Workflow.RegisterInstance(filters);
            var groups = new Repository<FilterGroup>();
            groups.ListObjects.Clear();
            Workflow.RegisterInstance(groups);
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            var baseStats = new PlayersBaseStatsRepository();
            Workflow.RegisterInstance(baseStats);
            baseStats.LoadInBackground();
            Workflow.RegisterInstance(new TournamentInfoRepository());
            Workflow.RegisterInstance(new CheckDuplicates());
            Workflow.RegisterInstance<IRegHelper>(null);
            OwnDatabaseFixture.RegisterLicenseSender();

            // Import the file, then build the hands not built yet, as the main window's import does.
            // A file of its own: the import skips files it has seen.
            var file = Path.Combine(Path.GetTempPath(), "calsalia-reports-" + Guid.NewGuid().ToString("N") + ".txt");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "stars_reports.txt"), file);
            using (var helper = new LightManualImportHelper(new LightImportObserver()))
                Assert.Equal(4, helper.ImportFromFiles(new[] { file }));
            var cache = new PsdCache();
            Workflow.RegisterInstance(cache);
            new BuildStatsHelper(cache, new UnbuiltHandsProvider()).BuildUnbuiltHands();
        }

        private static async Task<ReportsViewModel> HerosReports()
        {
            var reports = new ReportsViewModel();
            await reports.LoadPlayers(Hero);
            return reports;
        }

        private static object[] Rows(ReportsViewModel reports)
        {
            return reports.Rows.Select(x => (object)(x.Title.ToString(), x.HandsCount, Math.Round(x.AmountWon, 2))).ToArray();
        }

        [Fact]
        public async Task PositionsAndResultsReportsAndTheWinGraph()
        {
            var reports = await HerosReports();

            Assert.Equal(new object[] { ("NL2, 6max", 4, -0.05) }, Rows(reports));

            reports.SetGroupPolicy(new PositionsReportPolicy(), new PositionsReportSorter());
            Assert.Equal(new object[] { ("BB", 2, -0.07), ("SB", 1, -0.01), ("BTN", 1, 0.03) }, Rows(reports));
            Assert.Equal(-3.5, reports.Rows[0].AmountWonInBb, 3);

            // The graph starts at 0 and sums the hands in date order; the highest value is at the top (0).
            var points = reports.WinGraph.Lines.Points;
            Assert.Equal(new[] { 0, -0.14, -0.11, -0.12, -0.05 }, points.Select(x => Math.Round(x.NetWon, 2)));
            Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1 }, points.Select(x => x.X));
            // Heights span all four lines: won without showdown tops at +0.03, net won bottoms at -0.14.
            Assert.Equal(1, points[1].AmountWon, 3);
            Assert.Equal(0.03 / 0.17, points[0].AmountWon, 3);
            Assert.Equal(0, points[2].AmountWonWithoutSd, 3);
            reports.WinGraph.OnMouseMove(0.6);
            Assert.Equal(2, reports.WinGraph.Lines.HighlightedPoint.Value.HandNumber);
            reports.WinGraph.OnMouseLeave();
            Assert.Null(reports.WinGraph.Lines.HighlightedPoint);
        }

        [Fact]
        public async Task FilterAndDateRangeLeaveOutHands()
        {
            var reports = await HerosReports();

            // The filter dialog: showdown hands only, applied, labelled; removing the label restores all.
            reports.FilterDialog.ReportFilter.ReportHandDataFilter.WentToShowdown = true;
            reports.FilterDialog.ApplyFilterCommand.Execute(null);
            Assert.Equal(new object[] { ("NL2, 6max", 2, -0.07) }, Rows(reports));
            var cell = Assert.Single(reports.FilterDialog.FilterCells);
            reports.FilterDialog.RemoveFilterCellCommand.Execute(cell);
            Assert.Equal(4, reports.Rows[0].HandsCount);

            // Won hands only: BTN +0.03 and BB +0.07.
            reports.FilterDialog.ReportFilter.ReportHandDataFilter.WonHand = true;
            reports.FilterDialog.ApplyFilterCommand.Execute(null);
            Assert.Equal(new object[] { ("NL2, 6max", 2, 0.1) }, Rows(reports));
            reports.FilterDialog.RemoveFilterCellCommand.Execute(Assert.Single(reports.FilterDialog.FilterCells));

            // A range narrowed on its right end restricts too: no NL2 hand has a big blind up to 0.01.
            reports.FilterDialog.ReportFilter.ReportHandDataFilter.BbAmount.Right = 0.01;
            reports.FilterDialog.ApplyFilterCommand.Execute(null);
            Assert.Empty(Rows(reports));
            reports.FilterDialog.RemoveFilterCellCommand.Execute(Assert.Single(reports.FilterDialog.FilterCells));
            Assert.Equal(4, reports.Rows[0].HandsCount);

            // The date range button tells the applied range: all time spans the stored hands.
            var range = reports.DateRange;
            Assert.Equal("15.01.2020 - 16.01.2020", range.Caption);
            var captions = new System.Collections.Generic.List<string>();
            range.PropertyChanged += (s, e) => { if (e.PropertyName == "Caption") captions.Add(range.Caption); };

            // Specific dates: the 16th only (its end is the next midnight).
            range.AllTime = false;
            range.DateStarts = "16.01.2020";
            range.DateEnds = "16.01.2020";
            Assert.True(range.IsSpecificDatesSelected);
            range.ApplyRangeCommand.Execute(null);
            Assert.Equal(new object[] { ("NL2, 6max", 2, 0.06) }, Rows(reports));
            Assert.Equal(new[] { "16.01.2020 - 17.01.2020" }, captions);

            // An invalid date cannot be applied.
            range.DateEnds = "32.01.2020";
            Assert.False(range.ApplyRangeCommand.CanExecute(null));
        }

        [Fact]
        public async Task SessionsWindowSplitsCashHandsIntoSessions()
        {
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.DateRange = null;
            var window = new SessionsWindowViewModel();

            window.OnPlayerSelected(Hero);
            for (int i = 0; i < 100 && !window.CashSessions.IsLoaded; i++)
                await Task.Delay(50);

            Assert.Equal(Hero, ConfigSessions.I.LastSelectedPlayer);
            var sessions = window.CashSessions.Sessions;
            Assert.Equal(new[] { 2, 2 }, sessions.Select(x => x.Winnings.HandsCount));
            Assert.Equal(new[] { -0.11, 0.06 }, sessions.Select(x => Math.Round(x.Winnings.AmountWon, 2)));
            Assert.Equal(TimeSpan.FromMinutes(25), sessions[0].Duration);
        }

        [Fact]
        public void ALongerBreakThanTheGapStartsANewSession()
        {
            var start = new DateTime(2020, 1, 15, 12, 0, 0);
            var hands = new[] { 0, 30, 61, 62 }.Select(x => new ReportHandData { Date = start.AddMinutes(x), AmountWon = 10, BBAmount = 2 });

            var sessions = CashSessionsViewModel.SplitToSessions(hands);

            Assert.Equal(new[] { 2, 2 }, sessions.Select(x => x.Hands.Count));
            Assert.Equal(start.AddMinutes(61), sessions[1].Start);
        }
    }
}
