/*
 * Builds the database layer at startup. It brings the schema up to date, creates the shared
 * repositories and services, registers them in Workflow, starts some loads on background tasks and
 * reports the hand count to telemetry. Two static flags, both true by default, decide whether the
 * players and tournament data are loaded. SwitchDatabase points the shared ConfigDbServer at
 * another database and keeps that choice only if the schema setup there succeeds.
 */
namespace ZenreVex.Database
{
  using System.Threading.Tasks;

  using global::Common;

  using Import;

  using Migration;

  using ParseAndProcess;

  using RangeResearch;

  using Telemetry;

  /// <summary>The database module.</summary>
  public class DatabaseModule
  {
    /// <summary>The load players base stats.</summary>
    public static bool LoadPlayersBaseStats;
    
    /// <summary>The load tournament info.</summary>
    public static bool LoadTournamentInfo;

    /// <summary>
    /// Either flag can be set to false before Initialize runs to skip its background loads.
    /// </summary>
    static DatabaseModule()
    {
      LoadPlayersBaseStats = true;

      LoadTournamentInfo = true;
    }

    /// <summary>The initialize.</summary>
    public void Initialize()
    {
      // The older-version check skips everything, so in that case no service is registered.
      if (VersionChecker.IsVersionOlder())
      {
        return;
      }

      UpdateDbHelper.Update();
      LargeObjectsTableHelper.CreateTableIfNotExists();
      var playerNotesProvider = new PlayerNotesProvider();
      Workflow.RegisterInstance(playerNotesProvider);
      Workflow.RegisterInstance(new QuickNotesService(playerNotesProvider));
            
      var colorMarkersRepository = new ColorMarkersRepository();
      colorMarkersRepository.LoadAll();
      Workflow.RegisterInstance(colorMarkersRepository);

      var rep = new PlayersBaseStatsRepository();
      Workflow.RegisterInstance(rep);
      if (LoadPlayersBaseStats)
      {
        rep.LoadInBackground();
      }
      
      var regHelper = new RegHelper();
      Workflow.RegisterInstance<IRegHelper>(regHelper);
      // The provider gets the same repository and reg helper instances that are registered, so all
      // callers share one state.
      Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(colorMarkersRepository, regHelper));

      var psdCache = new PsdCache();
      Workflow.RegisterInstance(psdCache);
      Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);
      // Auto-import builds statistics with it (AutoImportHelper.ImportNewHands).
      Workflow.RegisterInstance(new UnbuiltHandsProvider());

      Workflow.RegisterInstance(new GamenumbersDatabaseProvider());

      Workflow.RegisterInstance(new CheckDuplicates());
      Workflow.RegisterInstance(new SaveHandLightService());

      var playersRepository = new PlayersRepository();
      Workflow.RegisterInstance(playersRepository);

      if (LoadPlayersBaseStats)
      {
        // The players and tournament loads run on thread-pool tasks that are not awaited, so
        // Initialize returns before they finish.
        Task.Factory.StartNew(playersRepository.Load);
      }

      var tourneyInfoRepo = new TournamentInfoRepository();
      Workflow.RegisterInstance(tourneyInfoRepo);
      if (LoadTournamentInfo)
      {
        Task.Factory.StartNew(tourneyInfoRepo.Load);
      }

      Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbService());

      Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());
      Telemetric.Main.TrackMetric(TeleMetrics.HandsInDatabaseTotal, DatabaseService.GetHandsCount());
    }

    /// <summary>
    /// The database dialog's OK: makes the database and its tables as the start does, then keeps the
    /// server and database in ConfigDbServer; on an error the setting stays as it was.
    /// </summary>
    public static void SwitchDatabase(ServerConnection serverConnection, string databaseName)
    {
      var config = ConfigDbServer.I;
      // Neither helper takes a server or a name, so the new pair goes into the shared config
      // first; the tuple keeps the old pair for the catch.
      var old = (config.ServerConnection, config.DatabaseName);
      (config.ServerConnection, config.DatabaseName) = (serverConnection, databaseName);
      try
      {
        UpdateDbHelper.Update();
        LargeObjectsTableHelper.CreateTableIfNotExists();
      }
      catch
      {
        (config.ServerConnection, config.DatabaseName) = old;
        // throw; rethrows the original exception, so config.Save is skipped.
        throw;
      }

      config.Save();
    }
  }
}
