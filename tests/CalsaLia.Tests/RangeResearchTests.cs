/*
 * Saves range report results through RangeResearchDbService into a fresh database and reads them
 * back, replaces them and deletes them. The test class itself serves as the loading observer,
 * counting each player-data callback. That count is checked against the header's loaded count.
 * Stored data is tracked through PostgreSQL's large-object metadata, so leftover objects show up
 * after a replace or a delete.
 */
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Range reports kept in the database that the program's start makes.
    /// </summary>
    [Collection("Database")]
    public class RangeResearchTests : TempStoreTest, IReportLoadingObserver
    {
        /// <summary>
        /// Raised by one for each player-data callback during GetReportData.
        /// </summary>
        private int playersLoaded;

        /// <summary>
        /// Each test starts from a fresh, updated database, so large-object counts begin at zero.
        /// </summary>
        public RangeResearchTests(OwnDatabaseFixture fixture)
        {
            fixture.UseFreshDatabase();
            UpdateDbHelper.Update();
        }

        public void OnPlayerDataLoaded()
        {
            playersLoaded++;
        }

        /// <summary>
        /// Counts every PostgreSQL large object in the database, one row of pg_largeobject_metadata
        /// each.
        /// </summary>
        private static long LargeObjectsCount()
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT count(*) FROM pg_largeobject_metadata", connection))
                return (long)command.ExecuteScalar();
        }

        /// <summary>
        /// The header numbers go in as found 7, processed 50 and loaded 3, all for game type 4.
        /// Without data, Data is null and only the header can be stored.
        /// </summary>
        private static RangeReportResult MakeResult(int reportId, bool withData)
        {
            var report = new RangeReport { Id = reportId, GameTypeOptionId = 4 };
            return new RangeReportResult
            {
                Header = new RangeReportResultHeader(report, 7, 50, 3),
                Data = withData ? new RangeReportResultData { Data = new GameTypeStatData(), PlayersFound = 7 } : null
            };
        }

        [Fact]
        public void SavedReportIsReadBackReplacedAndDeleted()
        {
            var service = new RangeResearchDbService();
            service.SaveReport(MakeResult(12, true));
            service.SaveReport(MakeResult(12, true));

            // The report was saved twice under id 12, yet only one large object is left, so the
            // replace does not keep the old data.
            Assert.Equal(1, LargeObjectsCount());
            Assert.True(service.HasData(12));
            var header = service.GetReportHeader(12);
            Assert.Equal(50, header.PlayersProcessed);
            Assert.Equal(3, header.PlayersLoaded);
            Assert.Equal(7, service.GetReportData(12, 4, this).PlayersFound);
            // Reading the data reports three loaded players to the observer, the same as the
            // header's loaded count.
            Assert.Equal(3, playersLoaded);
            // Built for another game type.
            Assert.Null(service.GetReportData(12, 5, this));

            service.DeleteReport(12);
            Assert.False(service.HasData(12));
            Assert.Null(service.GetReportHeader(12));
            // Deleting the report also removes its large object.
            Assert.Equal(0, LargeObjectsCount());
        }

        [Fact]
        public void SavedReportCanBeOpenedWhenItsWindowOpensAgain()
        {
            // These registrations are what the report view model reads from Workflow when it is
            // given a model.
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbService());
            Workflow.RegisterInstance(new Repository<PopupProfile>());
            // What its auto-save needs, as a later colour-marker save makes it save.
            Workflow.RegisterInstance(new Repository<RangeReport>());
            new RangeResearchDbService().SaveReport(MakeResult(12, true));

            var viewModel = new RangeReportViewModel();
            viewModel.SetModel(new RangeReport { Id = 12, GameTypeOptionId = 4 });

            // The report saved under id 12 for game type 4 has data, so the reopened view model
            // can open it.
            Assert.True(viewModel.OpenReportCommand.CanExecute(null));
        }

        [Fact]
        public void ReportWithoutDataKeepsOnlyItsHeader()
        {
            var service = new RangeResearchDbService();
            service.SaveReport(MakeResult(13, false));

            // A result without data still stores its header, which keeps the found count of 7.
            Assert.False(service.HasData(13));
            Assert.Equal(7, service.GetReportHeader(13).PlayersFound);
            Assert.Null(service.GetReportData(13, 4, this));
            // An id that was never saved has no header.
            Assert.Null(service.GetReportHeader(14));
        }
    }
}
