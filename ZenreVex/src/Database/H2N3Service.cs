namespace ZenreVex.Database
{
    using System;

    using global::Common;

    /// <summary>Provides access to the program's own 3.x database (no file of the project holds its SQL: the plainest form, like HM1Service).</summary>
    public class H2N3Service : SideTrackerServiceBase
    {
        public H2N3Service(string databaseName, ServerConnection serverConnection)
            : base(databaseName, serverConnection)
        {
        }

        /// <summary>Table used to tell this tracker's database from others: handhistory.</summary>
        public override string UniqueTable
        {
            get { return "handhistory"; }
        }

        /// <summary>The program's own 3.x database is recognised as DatabaseService does it.</summary>
        public override bool VerifyDatabaseType(Npgsql.NpgsqlConnection connection)
        {
            return DatabaseService.IsCalsaLia3Database(connection);
        }

        public override int GetLastHandIdInDatabase()
        {
            return "select hh_id from handhistory order by hh_id desc limit 1".ExecuteInt(this.GetConnection());
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            return @"select hh from handhistory where @lastImportedHandId < hh_id and hh_id <= @lastHandIdInDatabase order by hh_id";
        }

        protected override string GetAllHandsQuery()
        {
            return @"select hh from handhistory order by hh_id";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            return @"select hh from handhistory where date_played >= @minDatePlayed order by hh_id";
        }
    }
}
