namespace ZenreVex.Database
{
    using System;

    using global::Common;

    /// <summary>Provides access to the Holdem Manager 2 database (no file of the project holds its SQL: the plainest form, like HM1Service).</summary>
    public class HM2Service : SideTrackerServiceBase
    {
        public HM2Service(string databaseName, ServerConnection serverConnection)
            : base(databaseName, serverConnection)
        {
        }

        /// <summary>Table used to tell this tracker's database from others: compiledplayerresults.</summary>
        public override string UniqueTable
        {
            get { return "compiledplayerresults"; }
        }

        public override int GetLastHandIdInDatabase()
        {
            return "select pokerhand_id from handhistories order by pokerhand_id desc limit 1".ExecuteInt(this.GetConnection());
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            return @"select handhistory from handhistories where @lastImportedHandId < pokerhand_id and pokerhand_id <= @lastHandIdInDatabase order by pokerhand_id";
        }

        protected override string GetAllHandsQuery()
        {
            return @"select handhistory from handhistories order by pokerhand_id";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            return @"select handhistories.handhistory from handhistories, pokerhands where handhistories.pokerhand_id = pokerhands.pokerhand_id and pokerhands.handtimestamp >= @minDatePlayed order by handhistories.pokerhand_id";
        }
    }
}
