/*
 * Runs the auto-import paths end to end against a fresh database: a watched folder through
 * AutoImportWorker, and another tracker's database through AutoImportHelper. The constructor
 * builds the schema, registers the services that import needs in Workflow, and points the
 * ConfigAutoImport singleton at a per-test temp folder. Imported hands update the shared PsdCache
 * registered here. CasesOpps reads that cache back as cases and opportunities of two preflop
 * filters. Each test counts hands published or returned and checks the statistics they produced.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ClientServerCommon;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Auto-import: the watched folders (AutoImportWorker), the archive, and another tracker's
    /// database (AutoImportHelper.ImportNewHandsFromSideTracker), into PsdCache with a preflop-call
    /// and a preflop-raise filter.
    /// </summary>
    [Collection("Database")]
    public class AutoImportTests
    {
        /// <summary>
        /// Ids of the two filters registered in the constructor; CasesOpps passes them to
        /// GetFilterStatData.
        /// </summary>
        private const int CallId = 1, RaiseId = 2;
        /// <summary>
        /// A new GUID per test instance, so the watched and archive folders of one test never hold
        /// another test's files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "calsalia-autoimport-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The same instance is registered in Workflow and read by CasesOpps, so the assertions see
        /// exactly the statistics that auto-import added.
        /// </summary>
        private readonly PsdCache cache = new PsdCache();

        public AutoImportTests(OwnDatabaseFixture fixture)
        {
            // xUnit builds a new instance for each test, so every test starts on its own empty
            // database with the schema created below.
            fixture.UseFreshDatabase();
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();

            // The services that the program's start registers (DatabaseModule, the filters).
            var filters = new Repository<Filter>();
            // Emptied so the two preflop filters below are the only ones the import computes
            // statistics for.
            filters.ListObjects.Clear();
            filters.ListObjects.Add(Preflop(CallId, ActionTypes.Call));
            filters.ListObjects.Add(Preflop(RaiseId, ActionTypes.Raise));
            Workflow.RegisterInstance(filters);
            var groups = new Repository<FilterGroup>();
            groups.ListObjects.Clear();
            Workflow.RegisterInstance(groups);
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            var players = new PlayersRepository();
            players.Load();
            Workflow.RegisterInstance(players);
            Workflow.RegisterInstance<IRegHelper>(new RegHelper());
            Workflow.RegisterInstance(new CheckDuplicates());
            Workflow.RegisterInstance(cache);
            Workflow.RegisterInstance(new UnbuiltHandsProvider());
            Workflow.RegisterInstance(new TournamentInfoRepository());
            OwnDatabaseFixture.RegisterLicenseSender();

            // ConfigAutoImport.I is the shared settings object the worker and helper read, so
            // these values must be set before either runs.
            var config = ConfigAutoImport.I;
            config.AutoImportFolders = new System.Collections.Generic.List<string> { Path.Combine(root, "hands") };
            config.EnableArchive = true;
            config.ArchiveDirectory = Path.Combine(root, "archive");
            // The side-tracker import on without a tracker's database: the folders are imported and archived.
            config.EnableImportFromSideTracker = true;
            config.SideDatabaseName = null;
            config.MonitorNewHandsIntervalMs = 100;
            // The watched folder must exist before the worker starts looking at it.
            Directory.CreateDirectory(config.AutoImportFolders[0]);
        }

        /// <summary>
        /// Builds a filter that hits when the player takes the given action preflop;
        /// IsPlayersAction marks it as the player's own action.
        /// </summary>
        private static Filter Preflop(int id, ActionTypes type)
        {
            var filter = new Filter { Id = id };
            filter.Streets.Add(new StreetFilterOptions { Street = Streets.Preflop, Actions = new System.Collections.Generic.List<ActionInFilter> { new ActionInFilter { Type = type, IsPlayersAction = true } } });
            return filter;
        }

        /// <summary>A heads-up hand of Alice and Hero, under another hand number.</summary>
        private static string Hh(string file, int gamenumber)
        {
            // Reads a sample hand copied next to the test binaries under Data/Hands.
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file)).Trim();
            // Replaces the text from the first '#' up to the first ':' with the new number, e.g. a
            // header "Hand #123: ..." becomes "Hand #5001: ..."; every occurrence of that same
            // text is replaced, not only the first.
            return text.Replace(text.Substring(text.IndexOf('#'), text.IndexOf(':') - text.IndexOf('#')), "#" + gamenumber);
        }

        /// <summary>
        /// Returns (cases, opportunities) of a player for one filter, or (0, 0) when the cache has
        /// no data for it.
        /// </summary>
        private (int, int) CasesOpps(string player, int filterId)
        {
            var psd = cache.GetItem(player.ToNicknameRoom(Rooms.PokerStars));
            // The sample hand is parsed and processed only to get its GameTypeOption id, under
            // which the statistics are looked up.
            var hand = ParseManager.ParseHand(1, Rooms.PokerStars, Hh("stars_hu_1.txt", 1));
            hand.Process(null);
            var statData = psd.GetFilterStatData(filterId, hand.GameTypeOption.Id);
            return statData == null ? (0, 0) : (statData.Cases, statData.Opportunities);
        }

        [Fact]
        public void WatchedFolderIsImportedIntoStatisticsArchivedAndNewFilesArePickedUpOnce()
        {
            var folder = ConfigAutoImport.I.AutoImportFolders[0];
            // Two hands in one file, separated by blank lines.
            File.WriteAllText(Path.Combine(folder, "table1.txt"), Hh("stars_hu_1.txt", 5001) + "\r\n\r\n\r\n" + Hh("stars_hu_2.txt", 5002) + "\r\n");
            var published = 0;
            var initial = -1;
            // Interlocked because the events may be raised on a thread other than the test's.
            Action<Hand> onHand = h => Interlocked.Increment(ref published);
            Action<int> onInitial = x => initial = x;
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(onHand, true);
            Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Subscribe(onInitial, true);

            var worker = new AutoImportWorker();
            try
            {
                // The assertions right after Start expect the first pass over the folder to have
                // finished by the time Start returns.
                worker.Start();

                // Hand 1: Alice raises, Hero calls; hand 2: Hero limps, Alice checks.
                Assert.True(AutoImportWorker.IsStarted);
                Assert.Equal(2, initial);
                Assert.Equal(2, published);
                // Hero calls in both hands, so 2 of 2; Alice raises only in hand 1, so 1 of 2.
                Assert.Equal((2, 2), CasesOpps("Hero", CallId));
                Assert.Equal((0, 2), CasesOpps("Hero", RaiseId));
                Assert.Equal((0, 2), CasesOpps("Alice", CallId));
                Assert.Equal((1, 2), CasesOpps("Alice", RaiseId));
                // The processed file went to the archive.
                Assert.Empty(Directory.GetFiles(folder));
                Assert.True(File.Exists(Path.Combine(ConfigAutoImport.I.ArchiveDirectory, "table1.txt")));

                // A new hand and a file repeating hand 2 arrive while the worker watches.
                var outside = Path.Combine(root, "new.txt");
                // Written outside the folder and then moved in, so the file appears there whole
                // rather than while being written.
                File.WriteAllText(outside, Hh("stars_hu_2.txt", 5003) + "\r\n\r\n\r\n" + Hh("stars_hu_2.txt", 5002) + "\r\n");
                File.Move(outside, Path.Combine(folder, "table2.txt"));
                var watch = Stopwatch.StartNew();
                // Waits up to 20 s for the one new hand; the copy of hand 5002 is already in the
                // database and must not be published.
                while (published < 3 && watch.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(50);
                // An extra pause so a duplicate published late would still be counted by the
                // assertions below.
                Thread.Sleep(500);
            }
            finally
            {
                // In finally, so the worker is stopped even when an assertion fails.
                worker.Stop();
            }

            Assert.False(AutoImportWorker.IsStarted);
            Assert.Equal(3, published);
            Assert.Equal(3, DatabaseService.GetHandsCount());
            Assert.Equal((3, 3), CasesOpps("Hero", CallId));
            Assert.Equal((0, 3), CasesOpps("Hero", RaiseId));
            // Stop stored the statistics changed by auto-import.
            var stored = new PsdCache().GetItem("Hero".ToNicknameRoom(Rooms.PokerStars));
            Assert.Equal(3, stored.TotalHandsCount);
        }

        [Fact]
        public void SideTrackerHandsAreImportedOnce()
        {
            // A unique name, so each run gets its own tracker database.
            var db = "hm1_" + Guid.NewGuid().ToString("N");
            PgDatabaseHelper.CreateDatabase(db, TestDatabase.Server);
            using (var conn = TestDatabase.Server.Open(db))
            {
                // Only the three tables and columns the side-tracker import reads from.
                using (var command = new NpgsqlCommand(@"CREATE TABLE holecards (pokerhand_id integer);
                            CREATE TABLE pokerhands (pokerhand_id integer PRIMARY KEY, handtimestamp timestamp);
                            CREATE TABLE handhistories (pokerhand_id integer PRIMARY KEY, handhistory text);", conn))
                    command.ExecuteNonQuery();
                var id = 0;
                foreach (var hand in new[] { Hh("stars_hu_1.txt", 6001), Hh("stars_hu_2.txt", 6002) })
                {
                    using (var command = new NpgsqlCommand("INSERT INTO pokerhands VALUES (@id, @played); INSERT INTO handhistories VALUES (@id, @text);", conn))
                    {
                        // Ids 1 and 2; each hand's timestamp is that many minutes after the base
                        // date.
                        command.Parameters.AddWithValue("id", ++id);
                        command.Parameters.AddWithValue("played", new DateTime(2020, 1, 15).AddMinutes(id));
                        command.Parameters.AddWithValue("text", hand);
                        command.ExecuteNonQuery();
                    }
                }
            }
            ConfigAutoImport.I.EnableImportFromSideTracker = true;
            ConfigAutoImport.I.SideDatabaseName = db;

            var helper = new AutoImportHelper();

            Assert.Equal(2, helper.ImportNewHandsFromSideTracker());
            // The second call finds nothing new, so hands already imported are not imported again.
            Assert.Equal(0, helper.ImportNewHandsFromSideTracker());
            Assert.Equal(2, DatabaseService.GetHandsCount());
            Assert.Equal((2, 2), CasesOpps("Hero", CallId));
            Assert.Equal((1, 2), CasesOpps("Alice", RaiseId));
        }
    }
}
