/*
 * Builds throw-away PostgreSQL databases shaped like an HM1 tracker database and checks how the
 * program detects and reads them. CreateHm1Database gives each database a random name, and AddHand
 * writes a hand into it. The first test checks that SideTrackersHelper maps such a database to an
 * HM1Service, which hands back each stored hand once across repeated GetNewHands calls. The second
 * test checks that unrecognised or absent databases yield no service and that DatabaseFilterImport
 * accepts only usable import sources.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Import from another tracker's database: an HM1 database made with the tables that
    /// HM1Service's SQL reads.
    /// </summary>
    [Collection("Database")]
    public class SideTrackerTests
    {
        /// <summary>
        /// A PokerStars hand history from the test data; the assertion on the first returned hand
        /// expects it to begin with "PokerStars Hand #".
        /// </summary>
        private readonly string stars = File.ReadAllText(Path.Combine("Data", "Hands", "stars_cash.txt"));

        public SideTrackerTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
        }

        private static string CreateHm1Database()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the name stays a plain
            // identifier and differs on every call.
            var name = "hm1_" + Guid.NewGuid().ToString("N");
            PgDatabaseHelper.CreateDatabase(name, TestDatabase.Server);
            Execute(name, @"CREATE TABLE holecards (pokerhand_id integer);
                            CREATE TABLE pokerhands (pokerhand_id integer PRIMARY KEY, handtimestamp timestamp);
                            CREATE TABLE handhistories (pokerhand_id integer PRIMARY KEY, handhistory text);");
            return name;
        }

        private static void AddHand(string db, int id, DateTime played, string text)
        {
            using (var conn = TestDatabase.Server.Open(db))
            using (var command = new NpgsqlCommand("INSERT INTO pokerhands VALUES (@id, @played); INSERT INTO handhistories VALUES (@id, @text);", conn))
            {
                command.Parameters.AddWithValue("id", id);
                command.Parameters.AddWithValue("played", played);
                command.Parameters.AddWithValue("text", text);
                command.ExecuteNonQuery();
            }
        }

        private static void Execute(string db, string sql)
        {
            using (var conn = TestDatabase.Server.Open(db))
            using (var command = new NpgsqlCommand(sql, conn))
                command.ExecuteNonQuery();
        }

        [Fact]
        public void Hm1DatabaseIsRecognisedAndItsNewHandsAreReadOnce()
        {
            var db = CreateHm1Database();
            AddHand(db, 1, new DateTime(2020, 1, 15, 12, 0, 0), stars);
            // The trailing space gives the second hand a text that differs from the first.
            AddHand(db, 2, new DateTime(2020, 1, 16, 12, 0, 0), stars + " ");

            var service = SideTrackersHelper.GetSideTrackerService(TestDatabase.Server, db);

            Assert.IsType<HM1Service>(service);
            Assert.Equal("HM1", SideTrackersHelper.GetSideTracker(service));
            var hands = service.GetNewHands().ToList();
            Assert.Equal(2, hands.Count);
            Assert.StartsWith("PokerStars Hand #", hands[0]);
            // A second call right after the first returns nothing, so the service remembers which
            // hands it has already returned.
            Assert.Empty(service.GetNewHands());

            AddHand(db, 3, new DateTime(2020, 1, 17, 12, 0, 0), "third");
            Assert.Equal(new[] { "third" }, service.GetNewHands());
            // From 2020-01-16 this counts hands 2 and 3, played at noon on the 16th and 17th, and
            // leaves out hand 1 from the 15th.
            Assert.Equal(2, service.GetAllHands(new DateTime(2020, 1, 16)).Count());
        }

        [Fact]
        public void UnknownDatabaseHasNoServiceAndTheImportFilterSkipsTheProgramsOwnDatabase()
        {
            var other = "other_" + Guid.NewGuid().ToString("N");
            PgDatabaseHelper.CreateDatabase(other, TestDatabase.Server);
            var hm1 = CreateHm1Database();

            Assert.Null(SideTrackersHelper.GetSideTrackerService(TestDatabase.Server, other));
            // A database that was never created also gives null rather than an exception.
            Assert.Null(SideTrackersHelper.GetSideTrackerService(TestDatabase.Server, "missing_" + Guid.NewGuid().ToString("N")));

            var filter = new DatabaseFilterImport();
            Assert.True(filter.HitsFilter(TestDatabase.Server, hm1));
            Assert.False(filter.HitsFilter(TestDatabase.Server, other));

            // The program's own (3.x) database is an import source only when it is not the configured one.
            UpdateDbHelper.Update();
            Assert.False(filter.HitsFilter(TestDatabase.Server, ConfigDbServer.I.DatabaseName));
            // The configured database still has a known type, so the false result above comes from
            // it being the configured database.
            Assert.True(DatabaseTypesHelper.VerifyAnyOfType(TestDatabase.Server, ConfigDbServer.I.DatabaseName, DatabaseTypes.H2N3 | DatabaseTypes.PT4));
        }
    }
}
