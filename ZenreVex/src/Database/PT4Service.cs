namespace ZenreVex.Database
{
    using System;

    using global::Common;

    /// <summary>Provides access to the PokerTracker 4 (cash hands) database (no file of the project holds its SQL: the plainest form, like HM1Service).</summary>
    public class PT4Service : SideTrackerServiceBase
    {
        public PT4Service(string databaseName, ServerConnection serverConnection)
            : base(databaseName, serverConnection)
        {
        }

        /// <summary>Table used to tell this tracker's database from others: cash_hand_histories.</summary>
        public override string UniqueTable
        {
            get { return "cash_hand_histories"; }
        }

        public override int GetLastHandIdInDatabase()
        {
            return "select id_hand from cash_hand_histories order by id_hand desc limit 1".ExecuteInt(this.GetConnection());
        }

        protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
        {
            return @"select history from cash_hand_histories where @lastImportedHandId < id_hand and id_hand <= @lastHandIdInDatabase order by id_hand";
        }

        protected override string GetAllHandsQuery()
        {
            return @"select history from cash_hand_histories order by id_hand";
        }

        protected override string GetAllHandsQuery(DateTime minDatePlayed)
        {
            return @"select cash_hand_histories.history from cash_hand_histories, cash_hand_summary where cash_hand_histories.id_hand = cash_hand_summary.id_hand and cash_hand_summary.date_played >= @minDatePlayed order by cash_hand_histories.id_hand";
        }
    }
}
