namespace ZenreVex.Database
{
    using System;

    using global::Common;

    /// <summary>Provides access to the HM1 database.</summary>
    public class HM1Service : SideTrackerServiceBase
  {
    #region Constructors and Destructors

    /// <summary>Initializes a new instance of the <see cref="HM1Service"/> class.</summary>
    /// <param name="databaseName">Name of the database.</param>
    /// <param name="serverConnection">The server connection.</param>
    public HM1Service(string databaseName, ServerConnection serverConnection)
      : base(databaseName, serverConnection)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>Уникальная таблица базы данных: holecards.</summary>
    public override string UniqueTable
    {
      get
      {
        // Table used to tell this tracker's database from others.
        return "holecards";
      }
    }

    #endregion

    #region Public methods

    /// <summary>Get last idFrom Database.</summary>
    public override int GetLastHandIdInDatabase()
    {
      // Takes the highest pokerhand_id, used as the upper bound for importing new hands.
      return "select pokerhand_id from handhistories order by pokerhand_id desc limit 1".ExecuteInt(this.GetConnection());
    }

    #endregion

    #region Methods

    /// <summary>The get new hands query.</summary>
    /// <param name="lastImportedHandId">The last imported hand id.</param>
    /// <param name="lastHandIdInDatabase">The last hand id in database.</param>
    /// <returns>The System.String.</returns>
    protected override string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase)
    {
      // The range is exclusive below and inclusive above, e.g. last imported 100 and last in
      // database 150 selects ids 101 to 150, so a hand is never imported twice across runs.
      return $@"select handhistory from handhistories where {lastImportedHandId} < pokerhand_id  and pokerhand_id <= {lastHandIdInDatabase}";
    }

    /// <summary>The get all hands query.</summary>
    /// <returns>The System.String.</returns>
    protected override string GetAllHandsQuery()
    {
      return string.Format(@"select handhistory from handhistories");
    }

    /// <summary>The get all hands query.</summary>
    /// <returns>The System.String.</returns>
    protected override string GetAllHandsQuery(DateTime minDatePlayed)
    {
      // Joins hand text to pokerhands to filter by play time; the date is written as a literal in
      // the DateTimeHelper format and the bound is inclusive.
      return $@"SELECT 
                                      handhistories.handhistory
                                    FROM 
                                      public.handhistories, 
                                      public.pokerhands
                                    WHERE 
                                      handhistories.pokerhand_id = pokerhands.pokerhand_id AND
                                      pokerhands.handtimestamp >= timestamp '{minDatePlayed.ToString(DateTimeHelper.Format_yyyy_mm_dd_H_mm_ss)}';";
    }

    #endregion
  }
}
