using System;
using System.IO;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.MarkedHands;
using ZenreVex.PopupHudEditor;
using ZenreVex.Model;
using ZenreVex.RangeResearch;

namespace ZenreVex
{
    /// <summary>
    /// The program's loading step, run behind the splash: the database server, the modules that register the
    /// program's services, the model store and the licence answers. False when the program cannot go on.
    /// </summary>
    public static class Loader
    {
        public static async Task<bool> LoadAsync(SplashScreenViewModel splashVm)
        {
            try
            {
                splashVm.OnStatusChanged("Starting the database server...");
                await Task.Run(() => StartBundledServerIfAsked());

                splashVm.OnStatusChanged("Loading settings and profiles...");
                RegisterStore();
                new CommonModule().Initialize();

                splashVm.OnStatusChanged("Connecting to the database...");
                await Task.Run(() => new DatabaseModule().Initialize());
                RegisterServices();

                new HudModule().Initialize();
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("Loading failed", ex, Gurock.SmartInspect.Level.Fatal);
                // The program closes next; the user is told why (the database dialog is out of reach).
                System.Windows.MessageBox.Show("Loading failed: " + ex.Message);
                return false;
            }

            splashVm.OnStatusChanged("Connecting to the server...");
            var sender = new EncryptedMessageSender(ConfigLicenseServer.I.ServerInfo);
            Workflow.RegisterInstance<IEncryptedMessageSender>(sender);
            LicenseProvider.TrialInfoAnswer = await NetworkHelper.RequestOrShutdown(new TrialInfoRequest(), sender);
            LicenseProvider.LicenseInfoAnswer = await NetworkHelper.RequestOrShutdown(new LicenseInfoRequest(), sender);

            return true;
        }

        /// <summary>
        /// The bundled server (pgsql beside the program) serves this machine's database from the configured data
        /// folder: a missing cluster is made, a stopped server started.
        /// </summary>
        private static void StartBundledServerIfAsked()
        {
            var settings = ConfigDbServer.I;
            var host = settings.ServerConnection.Host;
            if (!Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory) || (host != "127.0.0.1" && host != "localhost"))
                return;

            if (!PgBundledServerHelper.IsDatabaseCluster(settings.DataDirectory))
                PgBundledServerHelper.InitDatabaseCluster(settings.DataDirectory);
            if (!PgBundledServerHelper.IsServerActive(settings.DataDirectory))
                PgBundledServerHelper.StartServer(settings.DataDirectory, settings.ServerConnection.Port, Path.Combine(settings.DataDirectory, "server.log"));
        }

        /// <summary>
        /// The services that the parts get from Workflow and that no module registers.
        /// </summary>
        private static void RegisterServices()
        {
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
            Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
            Workflow.RegisterInstance(new AutoImportWorker());
        }

        private static void RegisterStore()
        {
            Register<Filter>();
            Register<FilterGroup>();
            Register<HudProfile>();
            Register<PopupProfile>();
            Register<PlayerTypeProfile>();
            Register<Template<BorderOptions>>();
            Register<Template<CellBackground>>();
            Register<Template<FontOptions>>();
            Register<ExpressionStat>();
            Register<Badge>();
            Register<PlayerAlias>();
            Register<RangeReport>();
        }

        private static void Register<T>() where T : MultiEntity
        {
            var repository = new Repository<T>();
            Workflow.RegisterInstance(repository);
            Workflow.RegisterInstance(new Factory<T>(repository));
        }
    }
}
