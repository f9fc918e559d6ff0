/*
 * Tests the database layer's start and basic queries, each on a fresh database. OwnDatabaseFixture
 * points ConfigDbServer at a new database name and keeps settings files in a temp folder. The
 * "Database" collection shares one fixture among the classes that change that configuration. A
 * separate class drives ServerConnectionViewModel's connect command against a closed port and the
 * test server.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using Common.Services;
using Npgsql;
using NpgsqlTypes;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Migration;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Points the program's own database setting (ConfigDbServer) at a fresh database on the test
    /// server, with the settings files in a temp folder. Test classes that change ConfigDbServer join
    /// the "Database" collection, so they do not run at the same time.
    /// </summary>
    public class OwnDatabaseFixture
    {
        public OwnDatabaseFixture()
        {
            // Settings files the tests write go to a new temp folder instead of the program's
            // usual place.
            SingleFileObject.Directory = Path.Combine(Path.GetTempPath(), "calsalia-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void UseFreshDatabase()
        {
            ConfigDbServer.I.ServerConnection = TestDatabase.Server;
            // A unique name per call; the database itself is created later by the start step.
            ConfigDbServer.I.DatabaseName = "calsalia_" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The licence sender the program's start registers; one a licence test registered stays.
        /// </summary>
        public static void RegisterLicenseSender()
        {
            // Registers a sender only when none is registered yet, so an existing one is kept.
            if (Workflow.Get<IEncryptedMessageSender>() == null)
                Workflow.RegisterInstance<IEncryptedMessageSender>(new EncryptedMessageSender(ConfigLicenseServer.I.ServerInfo));
        }
    }

    /// <summary>
    /// xUnit runs the classes of one collection one after another and gives them a single
    /// OwnDatabaseFixture.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<OwnDatabaseFixture>
    {
    }

    [Collection("Database")]
    public class DatabaseTests
    {
        public DatabaseTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
        }

        /// <summary>The program's start step (DatabaseModule.Initialize's first two calls).</summary>
        private static void StartDatabase()
        {
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();
        }

        [Fact]
        public void StartCreatesDatabaseAndSchemaOnEmptyServer()
        {
            Assert.False(PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection));

            // Run twice: the second start must succeed on the schema the first one created.
            StartDatabase();
            StartDatabase();

            foreach (var table in new[] { "handhistory", "key_value", "players", "reports", "large_objects" })
                Assert.True(PgDatabaseHelper.TableExists(table), table);
            Assert.Equal(0, DatabaseService.GetHandsCount());
            Assert.False(VersionChecker.IsVersionOlder());
            using (var connection = ConnectionProvider.GetOpened())
                Assert.True(DatabaseService.IsCalsaLia3Database(connection));
        }

        [Fact]
        public void CountsFollowIncrementsAndTheHandInsertUpdate()
        {
            StartDatabase();

            // 5 + 2 = 7 built hands.
            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 5);
            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, 2);
            // The statement that SaveHandLightService runs after its INSERT.
            QueryExtensions.ExecuteNonQuery("\nUPDATE key_value SET value = value + 3 where key = 'hh_count'");

            Assert.Equal(7, DatabaseService.GetBuiltHandsCount());
            // The UPDATE added 3 to the hh_count row, and GetHandsCount reports 3.
            Assert.Equal(3, DatabaseService.GetHandsCount());
        }

        /// <summary>
        /// Writes rows with a binary COPY; the Write calls must follow the order and types of the
        /// column list.
        /// </summary>
        private class HandRowCopyIn : PgCopyIn<(DateTime Date, short Room, long Gamenumber, string Hh)>
        {
            public HandRowCopyIn() : base("COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
            {
            }

            protected override void WriteIntoStream((DateTime Date, short Room, long Gamenumber, string Hh) hand, NpgsqlBinaryImporter writer)
            {
                writer.Write(hand.Date, NpgsqlDbType.Timestamp);
                writer.Write(hand.Room, NpgsqlDbType.Smallint);
                writer.Write(hand.Gamenumber, NpgsqlDbType.Bigint);
                writer.Write(hand.Hh, NpgsqlDbType.Text);
                // last_import_nmb is the same for every row.
                writer.Write(1, NpgsqlDbType.Integer);
            }
        }

        [Fact]
        public void CopiedHandsReadBackInTheAskedOrder()
        {
            StartDatabase();

            // The rows are queried only after the copy object is disposed.
            using (var copy = new HandRowCopyIn())
            {
                copy.Write((new DateTime(2020, 1, 2), 10, 111, "first"));
                copy.Write((new DateTime(2020, 1, 3), 13, 222, "second"));
            }

            // Ids 1 and 2 follow the order of the copy, and are asked for as 2 then 1.
            var rows = QueryHelper.GetHandsQueryString(new[] { 2, 1 }).ExecuteQuery(dr => (Id: dr.GetInt32(0), Room: (int)dr.GetInt16(1), Hh: dr.GetString(2)));

            Assert.Equal(new[] { (2, 13, "second"), (1, 10, "first") }, rows);
        }

        [Fact]
        public void DatabaseOfANewerProgramIsReportedAsOlderVersion()
        {
            StartDatabase();

            // The stored version is one above the program's.
            DatabaseService.SetValue(DatabaseService.DbVersionKey, VersionChecker.DbVersion + 1);

            Assert.True(VersionChecker.IsVersionOlder());
        }
    }

    public class ServerConnectionViewModelTests
    {
        private static async Task ConnectAsync(ServerConnectionViewModel vm)
        {
            vm.ConnectCommand.Execute(null);
            // Polls every 20 ms for up to 500 rounds, about 10 s, while a connection attempt is in
            // progress.
            for (var i = 0; vm.IsConnecting && i < 500; i++)
                await Task.Delay(20);
        }

        [Fact]
        public async Task ConnectCommandReportsAFailedConnectionAndSignalsAGoodOne()
        {
            var vm = new ServerConnectionViewModel(new ServerConnection { Host = "127.0.0.1", Port = 1, User = "postgres", Password = "" });
            var connected = 0;
            vm.Connected += () => connected++;
            // The command cannot run while the password is empty.
            Assert.False(vm.ConnectCommand.CanExecute(null));

            vm.Password = "any";
            await ConnectAsync(vm);
            Assert.False(vm.IsConnected);
            Assert.NotNull(vm.ErrorMsg);
            Assert.Equal(0, connected);

            // Same settings but the test server's port, so the second attempt reaches a real
            // server.
            vm.Port = TestDatabase.Server.Port;
            await ConnectAsync(vm);
            Assert.True(vm.IsConnected);
            Assert.Null(vm.ErrorMsg);
            Assert.Equal(1, connected);
        }
    }
}
