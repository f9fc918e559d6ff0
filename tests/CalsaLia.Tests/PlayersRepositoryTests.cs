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

            repository.Load();

            Assert.Equal(3, reported);
            Assert.Equal(3, repository.PlayersCount);
        }
    }
}
