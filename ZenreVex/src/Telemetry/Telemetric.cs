/*
 * Sends usage telemetry through one shared Application Insights TelemetryClient. The static
 * constructor creates the client and fills its session, user, version and device context. It also
 * subscribes to application-closing and manual-import-start events so these are tracked without
 * callers doing it, and the closing handler flushes buffered data. Callers attach string
 * properties with SetContextProperty, send events with metrics given as alternating name/value
 * arguments through TrackEvent, and send a named event once through TrackEventOnce.
 * TeleProperties, TeleMetrics and TeleEvents supply the readable strings used as property keys,
 * metric keys and event names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common.CompositeEvents;
using ZenreVex.Hud;
using ZenreVex.Import;
using Microsoft.ApplicationInsights;
using static Common.Workflow;

namespace ZenreVex.Telemetry
{
    public class Telemetric
    {
        /// <summary>
        /// Shared client set up by the static constructor; SetContextProperty and TrackEvent return
        /// it so calls can be chained.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Event names already sent by TrackEventOnce; because it is public, removing a name lets
        /// that event be sent again.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static Telemetric()
        {
            TrackedOneTimeEvents = new HashSet<string>();

            Main = new TelemetryClient
            {
                InstrumentationKey = "00000000-0000-0000-0000-000000000000"
            };

            // The static constructor runs once per process, so every start gets a fresh session
            // id.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            // The account id copies the fingerprint-based user id, so both fields identify the
            // same machine.
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.CurrentVersion;
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // Joins the primary screen's width and height, for example 1920 and 1080 become
            // "1920x1080".
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;

            // Also stores the fingerprint as a custom context property, which is attached to every
            // item tracked afterwards.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            // On closing, the HUD properties are sent first and then Flush pushes any buffered
            // items out before the process ends.
            EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                Main.Flush();
            });

            // Manual import start is tracked with its name only, with no properties or metrics.
            EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ImportStarted);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // Overwrites any earlier value under the same key; a null value throws on ToString,
            // and the stored property is included with every later item.
            Main.Context.Properties[property] = value.ToString();
            return Main;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            // No properties are sent; the metrics dictionary is null when no pairs were passed.
            Main.TrackEvent(eventName, null, CreateMetricDictionary(metrics));

            return Main;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            // The check and the Add run before sending, so a repeated name returns without
            // tracking anything.
            if (TrackedOneTimeEvents.Contains(eventName))
                return;

            TrackedOneTimeEvents.Add(eventName);

            Main.TrackEvent(eventName, properties, metrics);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, double> CreateMetricDictionary(object[] pairs)
        {
            // Null or empty input yields null rather than an empty dictionary, so the event
            // carries no metrics.
            if (pairs == null || pairs.Length == 0)
                return null;

            Dictionary<string, double> metrics = new Dictionary<string, double>();

            // Reads names at even indexes and values at odd ones: ("Total hands", 1000, "Hands per
            // second", "12.5") gives {Total hands: 1000, Hands per second: 12.5}. An odd count
            // throws IndexOutOfRangeException, a repeated name throws ArgumentException, and a
            // non-string name throws InvalidCastException.
            for (int i = 0; i < pairs.Length; i = i + 2)
                metrics.Add((string)pairs[i], Convert.ToDouble(pairs[i + 1], CultureInfo.InvariantCulture));

            return metrics;
        }
    }

    /// <summary>
    /// Holds the readable keys used for context properties, as in the fingerprint key set by
    /// Telemetric.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;
        public static string HasActiveTrial;
        public static string HasExpiredTrial;
        public static string HasSerialKey;
        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;
        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;
        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;
        public static string IsImporting;
        public static string PgVersion;

        /// <summary>
        /// Runs before the first field read, so keys are filled in by the time SetContextProperty
        /// uses them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleProperties()
        {
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";
            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";
            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";
            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";
            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";
            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";
        }
    }

    /// <summary>
    /// Holds the readable names used as metric keys in the alternating pairs passed to TrackEvent.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;
        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;
        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;
        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;
        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;
        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;
        public static string ConvertionFromOldTime;

        /// <summary>
        /// Fills each metric name; names with a unit in parentheses expect values in seconds,
        /// megabytes or milliseconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleMetrics()
        {
            ApplicationLoadingTimeSec = "App loading (sec)";
            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";
            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";
            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";
            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    /// <summary>
    /// Holds the readable event names passed to TrackEvent and TrackEventOnce, including the
    /// closing and import-start events tracked automatically.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;
        public static string ApplicationClosing;
        public static string HudShown;
        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;
        public static string ImportFromSideDatabaseStarted;
        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;
        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        /// <summary>
        /// Runs before Telemetric's subscriptions first read ApplicationClosing or ImportStarted,
        /// so those names are set by then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleEvents()
        {
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
            ApplicationClosing = "Application closing";
            HudShown = "Hud shown";
            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
            ImportFromSideDatabaseStarted = "Import from side database started";
            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";
            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class SessionMetrics
    {
    }
}
