namespace ZenreVex.Database
{
    using System;

    using global::Common;

    /// <summary>Provides access to the program's own 2.x database (no file of the project holds its SQL: the plainest form, like HM1Service).</summary>
    public class H2N2Service : SideTrackerServiceBase
    {
        public H2N2Service(string databaseName, ServerConnection serverConnection)
            : base(databaseName, serverConnection)
        {
        }

        /// <summary>Table used to tell this tracker's database from others: hands.</summary>
        public override string UniqueTable
        {
            get { return "hands"; }
        }

        public override int GetLastHandIdInDatabase()
        {
            return "select hand_id from hands order by hand_id desc limit 1".ExecuteInt(this.GetConnection());
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            return @"select hh from hands where @lastImportedHandId < hand_id and hand_id <= @lastHandIdInDatabase order by hand_id";
        }

        protected override string GetAllHandsQuery()
        {
            return @"select hh from hands order by hand_id";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            return @"select hh from hands where date_played >= @minDatePlayed order by hand_id";
        }
    }
}
