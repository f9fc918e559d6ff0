/*
 * Tests for the light import of hand-history files into a PostgreSQL database and for reading the
 * stored hands back. Each ImportTests instance starts on a fresh database with its schema brought
 * up to date, and on a folder of its own. It then registers the import's services. The helpers
 * write hand texts into files, run the manual import and query the stored game numbers and each
 * player's hand count, so that what the import reports can be checked against what the tables
 * hold.
 */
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
        /// <summary>
        /// A new GUID per instance gives each test its own folder, so files written by one test
        /// never reach another's import.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calsalia-import-" + Guid.NewGuid().ToString("N"));

        public ImportTests(OwnDatabaseFixture fixture)
        {
            // The fresh database must come first, because the schema update and the large-objects
            // table that follow are created inside it.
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
            // Fresh instances replace those registered before, so calling this again drops what
            // the import held in memory; the duplicates test relies on this for its restart.
            var baseStats = new PlayersBaseStatsRepository();
            Workflow.RegisterInstance(baseStats);
            baseStats.LoadInBackground();
            Workflow.RegisterInstance(new CheckDuplicates());
        }

        private static string Hh(string file, string gamenumber = null)
        {
            // Trim strips the trailing line ends, so WriteFile alone decides how the hands are
            // separated.
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file)).Trim();
            // The text from the first '#' up to the first ':' becomes "#" plus the new number, so
            // a header like "Hand #2001: ..." reads "Hand #3002: ...". Replace changes every
            // occurrence of that substring, and the '#' must come before the ':' or Substring
            // throws.
            return gamenumber == null ? text : text.Replace(text.Substring(text.IndexOf('#'), text.IndexOf(':') - text.IndexOf('#')), "#" + gamenumber);
        }

        /// <summary>A hand whose number is not a number: its light parse fails.</summary>
        private static readonly string Broken = Hh("stars_cash.txt", "20x9");

        private string WriteFile(string name, params string[] hands)
        {
            var path = Path.Combine(folder, name);
            // Three CRLFs leave two blank lines between hands, and the file ends with a single
            // CRLF.
            File.WriteAllText(path, string.Join("\r\n\r\n\r\n", hands) + "\r\n");
            return path;
        }

        private static int ImportFiles(LightImportObserver observer, params string[] files)
        {
            // The count returned is the number of hands stored, and the helper is disposed once
            // the import returns.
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
                // The room goes in as a short, so room_id is compared with the enum's numeric
                // value.
                command.Parameters.AddWithValue("room", (short)room);
                command.Parameters.AddWithValue("nickname", nickname);
                // When no row matches, ExecuteScalar gives null and Convert.ToInt32 turns it into
                // 0.
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        [Fact]
        public void ManualImportStoresEachHandOnceAndCountsDuplicates()
        {
            // Five texts: two Stars hands, one unparseable hand and a Full Tilt hand plus its copy
            // renumbered 3002. The XML file adds 4001. That makes 5 stored hands, and Hero counts
            // 2 per room.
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
            // The file already imported is skipped as a whole, so not even one file counts as
            // processed.
            Assert.Equal(0, ImportFiles(observer, first));
            Assert.Equal(0, observer.FilesProcessedCount);

            // After a restart the known hands come from the database.
            RegisterServices();
            // b.txt repeats the first five texts and adds 3003. The four good repeats count as
            // duplicates, the broken hand is not one, and only 3003 is stored.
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
            var xml = WriteFile("s.xml", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "ipoker_session.xml")));
            var observer = new LightImportObserver();

            // The worker takes an enumerator of paths and runs in the background after Start;
            // awaiting its Task waits for the whole run.
            var worker = new LightImportWorker(new List<string> { file, xml }.GetEnumerator(), observer);
            worker.Start();
            await worker.Task;

            // The iPoker session's games are stored one by one, as the manual import stores them.
            Assert.True(observer.IsCompleted);
            Assert.Equal(4, observer.HandsImportedCount);
            Assert.Equal(1, observer.ErrorsCount);
            // The two good text hands and the two games of the iPoker session are stored, while
            // the broken hand counts as one error.
            Assert.Equal(new long[] { 2001, 3001, 5391817204, 5391819911 }, StoredGamenumbers());
            Assert.Equal(4, DatabaseService.GetHandsCount());
            Assert.Equal(1, PlayerHands(Rooms.PokerStars, "Alice"));

            // The row is the COPY import's: "\n" line ends, the date and the import number; read
            // back, the hand has every action.
            var row = "SELECT hh_id, hh, date_played, last_import_nmb FROM handhistory ORDER BY gamenumber".ExecuteQuery(dr => (Id: dr.GetInt32(0), Hh: dr.GetString(1), Date: dr.GetDateTime(2), Import: dr.GetInt32(3)))[0];
            Assert.Equal(Hh("stars_cash.txt").Replace("\r\n", "\n"), row.Hh);
            Assert.Equal(new DateTime(2020, 1, 15, 12, 34, 56), row.Date);
            Assert.True(row.Import > 0);
            Assert.Equal(10, HandsFromDatabaseProvider.GetHand(row.Id).StreetDatas.Sum(x => x.Actions.Count));
        }

        [Fact]
        public void AFlushThatFailsKeepsItsHandsForTheNextFlush()
        {
            var helper = new LightImportHelper();
            helper.ImportFile(WriteFile("f.txt", Hh("stars_cash.txt"), Hh("fulltilt_cash.txt")), new LightImportObserver());
            var database = ConfigDbServer.I.DatabaseName;
            try
            {
                // The hands' INSERT fails and is logged; the players' part then throws.
                ConfigDbServer.I.DatabaseName = database + "_gone";
                Assert.ThrowsAny<Npgsql.PostgresException>(() => helper.FlushCache());
            }
            finally
            {
                // Restored in finally, so the later flush and the other tests reach the real
                // database even if the assertion fails.
                ConfigDbServer.I.DatabaseName = database;
            }
            Assert.Empty(StoredGamenumbers());

            // The same helper flushes again and stores both hands, which shows the failed flush
            // kept them cached.
            helper.FlushCache();
            Assert.Equal(new long[] { 2001, 3001 }, StoredGamenumbers());
            Assert.Equal(2, DatabaseService.GetHandsCount());
        }

        /// <summary>
        /// Files as the rooms write them: each hand is stored with its own date and reads back
        /// processed; the hand cut off on the flop is not stored.
        /// </summary>
        [Fact]
        public void HandsAsTheRoomsWriteThemAreStoredAndReadBack()
        {
            // Eight hands across seven files, since the iPoker session holds two games. The
            // flop-truncated Stars hand is the one not stored, which leaves 7.
            var files = new[] { "party_tourney_2011.txt", "party_cash_2010.txt", "party_ff_2016.txt", "ongame_tourney.txt", "stars_tourney.txt", "ipoker_session.xml", "stars_truncated_flop.txt" }
                .Select(x => WriteFile(x, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", x)))).ToArray();

            Assert.Equal(7, ImportFiles(new LightImportObserver(), files));
            Assert.Equal(new long[] { 189496003, 4950573552, 5391817204, 5391819911, 9864152001, 10315799001, 213456790123 }, StoredGamenumbers());
            var rows = "SELECT hh_id, date_played FROM handhistory ORDER BY gamenumber".ExecuteQuery(dr => (Id: dr.GetInt32(0), Date: dr.GetDateTime(1)));
            // Each iPoker game keeps its own start, not the session's (20:11:03). The 2016 Party
            // client writes "Wednesday,August 31" and lower-case "seat" lines.
            Assert.Equal(new[] { new DateTime(2013, 2, 5, 20, 12, 47), new DateTime(2013, 2, 5, 20, 13, 30) }, rows.Skip(2).Take(2).Select(x => x.Date));
            // rows[1] is game 4950573552, the 2016 Party hand.
            Assert.Equal(new DateTime(2016, 8, 31, 1, 41, 34), rows[1].Date);
            Assert.Equal(1, PlayerHands(Rooms.PartyPoker, "Player4"));

            var hands = rows.Select(x => HandsFromDatabaseProvider.GetHand(x.Id)).ToList();
            Assert.All(hands, Assert.NotNull);
            // The Party cash header names the table's buy-in: the blinds are the posts'. PtyAce's
            // queens are in a "doesn't show" line.
            Assert.Equal(0.1, hands[4].BBAmount, 6);
            // hands[4] is game 10315799001, the 2010 Party cash hand.
            Assert.Equal("QdQs", hands[4].GetPlayer("PtyAce").PocketCards.AbbreviationAhJs);
            Assert.Equal(5.55, hands[4].GetPlayer("Hero").AmountWonInHand, 6);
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

            // Hands come back in the order of the ids given, not in game-number order.
            var hands = new[] { rows[1].Id, rows[0].Id }.ToHandsFromDatabase().ToList();
            Assert.Equal(new long[] { 3001, 2001 }, hands.Select(x => x.GameNumber));
            // An id past every stored row gives null instead of throwing.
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
            // A folder with a History\TempData subfolder, as the rooms' clients write their
            // histories.
            var folder = Path.Combine(Path.GetTempPath(), "calsalia-files-" + Guid.NewGuid().ToString("N"));
            var temp = Path.Combine(folder, "History", "TempData");
            Directory.CreateDirectory(temp);
            File.WriteAllText(Path.Combine(temp, "t.txt"), "");
            File.WriteAllText(Path.Combine(folder, "h.txt"), "");
            File.WriteAllText(Path.Combine(folder, "h.ini"), "");

            // Only h.txt comes back: the .ini file is left out by its extension, and t.txt because
            // it lies under TempData.
            Assert.Equal(new[] { Path.Combine(folder, "h.txt") }, HandsFromFilesProvider.GetHhFilesExcludingTempData(folder));
        }
    }
}
