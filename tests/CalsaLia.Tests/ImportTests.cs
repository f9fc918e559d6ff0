using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The light import of hand-history files into the program's own database, and reading the stored
    /// hands back.
    /// </summary>
    [Collection("Database")]
    public class ImportTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calsalia-import-" + Guid.NewGuid().ToString("N"));

        public ImportTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
            Directory.CreateDirectory(folder);
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();
            RegisterServices();
            Workflow.RegisterInstance<IRegHelper>(null);
        }

        /// <summary>The import's part of DatabaseModule.Initialize; called again, it is a program restart.</summary>
        private static void RegisterServices()
        {
            var baseStats = new PlayersBaseStatsRepository();
            Workflow.RegisterInstance(baseStats);
            baseStats.LoadInBackground();
            Workflow.RegisterInstance(new CheckDuplicates());
        }

        private static string Hh(string file, string gamenumber = null)
        {
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file)).Trim();
            return gamenumber == null ? text : text.Replace(text.Substring(text.IndexOf('#'), text.IndexOf(':') - text.IndexOf('#')), "#" + gamenumber);
        }

        /// <summary>A hand whose number is not a number: its light parse fails.</summary>
        private static readonly string Broken = Hh("stars_cash.txt", "20x9");

        private string WriteFile(string name, params string[] hands)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, string.Join("\r\n\r\n\r\n", hands) + "\r\n");
            return path;
        }

        private static int ImportFiles(LightImportObserver observer, params string[] files)
        {
            using (var helper = new LightManualImportHelper(observer))
                return helper.ImportFromFiles(files);
        }

        private static List<long> StoredGamenumbers()
        {
            return "SELECT gamenumber FROM handhistory ORDER BY gamenumber".ExecuteQuery(dr => dr.GetInt64(0));
        }

        private static int PlayerHands(Rooms room, string nickname)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new Npgsql.NpgsqlCommand("SELECT hands FROM players WHERE room_id = @room AND nickname = @nickname", connection))
            {
                command.Parameters.AddWithValue("room", (short)room);
                command.Parameters.AddWithValue("nickname", nickname);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        [Fact]
        public void ManualImportStoresEachHandOnceAndCountsDuplicates()
        {
            var hands = new[] { Hh("stars_cash.txt"), Hh("stars_sng.txt"), Broken, Hh("fulltilt_cash.txt"), Hh("fulltilt_cash.txt", "3002") };
            var first = WriteFile("a.txt", hands);
            var xml = WriteFile("e.xml", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "ipoker_cash.xml")));

            var observer = new LightImportObserver();
            Assert.Equal(5, ImportFiles(observer, first, xml));
            Assert.True(observer.IsCompleted);
            Assert.Equal(new long[] { 2001, 2002, 3001, 3002, 4001 }, StoredGamenumbers());
            Assert.Equal(5, DatabaseService.GetHandsCount());
            Assert.Equal(2, PlayerHands(Rooms.FullTiltPoker, "Hero"));
            Assert.Equal(2, PlayerHands(Rooms.PokerStars, "Hero"));

            // The same file again is skipped as imported.
            observer = new LightImportObserver();
            Assert.Equal(0, ImportFiles(observer, first));
            Assert.Equal(0, observer.FilesProcessedCount);

            // After a restart the known hands come from the database.
            RegisterServices();
            var second = WriteFile("b.txt", hands.Concat(new[] { Hh("fulltilt_cash.txt", "3003") }).ToArray());
            observer = new LightImportObserver();
            Assert.Equal(1, ImportFiles(observer, second));
            Assert.Equal(4, observer.DuplicatesCount);
            Assert.Equal(new long[] { 2001, 2002, 3001, 3002, 3003, 4001 }, StoredGamenumbers());
            Assert.Equal(6, DatabaseService.GetHandsCount());
            Assert.Equal(3, PlayerHands(Rooms.FullTiltPoker, "Hero"));
            Assert.Equal(2, PlayerHands(Rooms.PokerStars, "Hero"));
        }

        [Fact]
        public async System.Threading.Tasks.Task WorkerInsertsTheGoodHandsAndReportsTheBrokenOne()
        {
            var file = WriteFile("c.txt", Hh("stars_cash.txt"), Broken, Hh("fulltilt_cash.txt"));
            var observer = new LightImportObserver();

            var worker = new LightImportWorker(new List<string> { file }.GetEnumerator(), observer);
            worker.Start();
            await worker.Task;

            Assert.True(observer.IsCompleted);
            Assert.Equal(2, observer.HandsImportedCount);
            Assert.Equal(1, observer.ErrorsCount);
            Assert.Equal(new long[] { 2001, 3001 }, StoredGamenumbers());
            Assert.Equal(2, DatabaseService.GetHandsCount());
            Assert.Equal(1, PlayerHands(Rooms.PokerStars, "Alice"));
        }

        [Fact]
        public void StoredHandsReadBackByIdAndParse()
        {
            ImportFiles(new LightImportObserver(), WriteFile("d.txt", Hh("stars_cash.txt"), Hh("fulltilt_cash.txt")));
            var rows = "SELECT hh_id, gamenumber, hh FROM handhistory ORDER BY gamenumber".ExecuteQuery(dr => (Id: dr.GetInt32(0), Gamenumber: dr.GetInt64(1), Hh: dr.GetString(2)));

            Assert.Equal(Hh("stars_cash.txt").Replace("\r\n", "\n"), rows[0].Hh);
            var hand = HandsFromDatabaseProvider.GetHand(rows[0].Id);
            Assert.Equal(2001, hand.GameNumber);
            Assert.Equal(Rooms.PokerStars, hand.Room);
            Assert.Equal(rows[0].Id, hand.IdInDatabase);

            var hands = new[] { rows[1].Id, rows[0].Id }.ToHandsFromDatabase().ToList();
            Assert.Equal(new long[] { 3001, 2001 }, hands.Select(x => x.GameNumber));
            Assert.Null(HandsFromDatabaseProvider.GetHand(rows[1].Id + 100));
        }
    }
}

namespace CalsaLia.Tests
{
    public class HandsFromFilesProviderTests
    {
        [Fact]
        public void FilesOfTheTempDataFolderAreLeftOut()
        {
            var folder = Path.Combine(Path.GetTempPath(), "calsalia-files-" + Guid.NewGuid().ToString("N"));
            var temp = Path.Combine(folder, "History", "TempData");
            Directory.CreateDirectory(temp);
            File.WriteAllText(Path.Combine(temp, "t.txt"), "");
            File.WriteAllText(Path.Combine(folder, "h.txt"), "");
            File.WriteAllText(Path.Combine(folder, "h.ini"), "");

            Assert.Equal(new[] { Path.Combine(folder, "h.txt") }, HandsFromFilesProvider.GetHhFilesExcludingTempData(folder));
        }
    }
}
