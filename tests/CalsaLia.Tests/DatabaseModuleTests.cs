/*
 * Runs DatabaseModule.Initialize on a fresh database and checks the schema and the services
 * registered in Workflow. It also checks SwitchDatabase: a failed connection keeps the configured
 * database name, and a good one creates the new database and saves its name.
 */
using System;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The program's start of the database layer on a fresh database.
    /// </summary>
    [Collection("Database")]
    public class DatabaseModuleTests
    {
        public DatabaseModuleTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
        }

        [Fact]
        public void InitializeMakesTheSchemaAndRegistersTheServices()
        {
            // Record.Exception captures the error instead of failing the test, so the checks below
            // still run.
            var error = Record.Exception(() => new DatabaseModule().Initialize());

            // The last step, the hands metric of Telemetric, needs WPF (SystemParameters), which
            // does not load off Windows; every service is registered before it.
            if (error != null)
                Assert.Equal("ZenreVex.Telemetry.Telemetric", ((TypeInitializationException)error).TypeName);
            Assert.True(PgDatabaseHelper.TableExists("players"));
            Assert.IsType<RegHelper>(Workflow.Get<IRegHelper>());
            Assert.IsType<ColorMarkersProvider>(Workflow.Get<IColorMarkersProvider>());
            // One PsdCache instance is registered under both types.
            Assert.Same(Workflow.Get<PsdCache>(), Workflow.Get<IPlayerStatisticsDataProvider>());
            Assert.NotNull(Workflow.Get<QuickNotesService>());
            Assert.NotNull(Workflow.Get<IRangeResearchDbService>());
            var players = Workflow.Get<PlayersRepository>();
            // The player count is read only after loading has finished.
            players.WaitUntilLoaded();
            Assert.Equal(0, players.PlayersCount);
        }

        [Fact]
        public void DatabaseDialogOkSwitchesToANewDatabaseOrStaysOnAnError()
        {
            var old = ConfigDbServer.I.DatabaseName;
            var name = "calsalia_" + Guid.NewGuid().ToString("N");
            // On an unreachable server the switch throws, and the configured name must stay
            // unchanged.
            Assert.ThrowsAny<NpgsqlException>(() => DatabaseModule.SwitchDatabase(new ServerConnection { Host = "127.0.0.1", Port = 1, User = "postgres" }, name));
            Assert.Equal(old, ConfigDbServer.I.DatabaseName);

            DatabaseModule.SwitchDatabase(TestDatabase.Server, name);

            Assert.Equal(0, DatabaseService.GetHandsCount());
            // A new ConfigDbServer loaded from its settings file shows the switch was saved, not
            // only changed in memory.
            Assert.Equal(name, new ConfigDbServer().Load().DatabaseName);
        }
    }
}
