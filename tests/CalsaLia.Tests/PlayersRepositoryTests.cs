using Xunit;
using ZenreVex.Database;

namespace CalsaLia.Tests
{
    [Collection("Database")]
    public class PlayersRepositoryTests
    {
        public PlayersRepositoryTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
            UpdateDbHelper.Update();
        }

        [Fact]
        public void LoadReadsThePlayersTableAndReportsTheCount()
        {
            QueryExtensions.ExecuteNonQuery("INSERT INTO players (room_id, nickname, hands) VALUES (10, 'Bex47', 3), (10, 'qelvo', 1), (16, 'Bex47', 2)");
            var repository = new PlayersRepository();
            var reported = -1;
            repository.PlayersCountChanged += (s, count) => reported = count;
            var reloaded = false;
            System.Action<object> onReloaded = x => reloaded = true;
            Common.Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Subscribe(onReloaded);

            repository.Load();

            Common.Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Unsubscribe(onReloaded);
            Assert.Equal(3, reported);
            Assert.True(reloaded);
            Assert.Equal(3, repository.PlayersCount);
        }
    }
}
