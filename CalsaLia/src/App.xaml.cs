/*
 * Runs the WPF application's startup and its last-chance error handling. On startup it applies an
 * optional language override, then checks for .NET 4.6 or later, for a 64-bit OS or bundled
 * PostgreSQL binaries, and for a second running instance. It then wires the three exception
 * handlers, registers the dispatcher and a GC notifier with Workflow, and switches to explicit
 * shutdown. The async load step converts old config and loads data behind a splash screen before
 * showing the main window. Each handler logs, reports telemetry, shows a critical error dialog and
 * shuts down, unless shutdown is already under way, when it only logs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using ConvertFrom2_0Lib;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Telemetry;
using Common;

namespace CalsaLia
{
    public partial class App
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            LanguageHelper.OnPreviewApplicatonLoading();
            if (ConfigLanguage.I.CustomLanguage.HasValue)
            {
                // Any configured language other than English falls back to "ru".
                var langCode = ConfigLanguage.I.CustomLanguage.Value == Languages.English
                                   ? "en-US"
                                   : "ru";
                Thread.CurrentThread.CurrentCulture = new CultureInfo(langCode);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);

                // By default WPF formats bound values with en-US whatever the thread culture is,
                // so the culture must also be pushed into the Language property metadata; this has
                // to happen before elements pick up the default.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }

            // On an older framework a modal window offers a download link. Clicking it opens the
            // browser and shuts down, and closing the window also ends the app.
            if (!DotNetVersionHelper.Is46RCOrHigher())
            {
                var h = new Hyperlink(new Run(".Net Framework 4.6"))
                {
                    NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6")
                };

                h.RequestNavigate += (sender, e1) =>
                {
                    Process.Start(e1.Uri.ToString());
                    ApplicationHelper.ShutDown();
                };
                var win = new Window()
                {
                    Content = new TextBlock()
                    {
                        FontSize = 18,
                        Margin = new Thickness(20)
                    }
                        .WithInlines(
                            new Run("Please, install "),
                            h),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                win.ShowDialog();
                Current?.Shutdown();
                return;
            }

            if (!Environment.Is64BitOperatingSystem && !Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
            }

            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Current.Shutdown();
                return;
            }

            // Handlers cover three sources: UI-thread exceptions, background-thread exceptions and
            // unobserved task exceptions. They are attached only after the startup checks pass.
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
            UnhandledExceptionMonitor.UnhandledException += OnBackgroundThreadException;
            TaskScheduler.UnobservedTaskException += OnUnobservedBackgroundThreadException;

            Workflow.RegisterInstance(Dispatcher);
            Workflow.RegisterInstance(new GCNotifier(new GCLogger(), 50));

            // Explicit mode keeps the app alive when the splash closes, because the main window is
            // only created after splash.Close().
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            InitNotifierAndLoadConfig();
        }

        /// <summary>
        /// Because this is async void, an exception after an await resumes on the UI thread and
        /// reaches OnDispatcherUnhandledException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void InitNotifierAndLoadConfig()
        {
            Telemetric.TrackEvent(TeleEvents.ApplicationStarted);

            var splashVm = new SplashScreenViewModel();
            var splash = new SplashScreen {DataContext = splashVm};
            splash.Show();
            var sw = Stopwatch.StartNew();
            bool converted = false;

            ModelModule.LoadProtoMetadata();

            // The status text appears only if conversion is still running 500 ms later, so a quick
            // conversion never shows it.
            Task.Delay(500).ContinueWith(__ =>
            {
                if (!converted)
                    DispatcherHelper.Invoke(() => splashVm.OnStatusChanged("Converting calsalia 2.0 config..."),
                                            DispatcherPriority.Normal);
            });

            // The conversion runs on the thread pool so the splash stays responsive, and the await
            // resumes on the UI thread.
            await Task.Factory.StartNew(() => new MainConverter().Convert());
            converted = true;
            sw.Stop();
            // The stopwatch started before LoadProtoMetadata, so the metric covers metadata
            // loading plus the conversion.
            Telemetric.Main.TrackMetric(TeleMetrics.ConvertionFromOldTime, sw.ElapsedMilliseconds);

            // The loader reports its progress through splashVm. A false result ends the app
            // without showing the main window.
            var loaded = await Loader.LoadAsync(splashVm);
            if (loaded)
            {
                splash.Close();
                new MainWindow() {DataContext = new MainWindowViewModel()}.Show();
            }
            else
                ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUnobservedBackgroundThreadException(object sender, UnobservedTaskExceptionEventArgs eventArgs)
        {
            OnBackgroundThreadException(eventArgs.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBackgroundThreadException(Exception ex)
        {
            // While shutting down, the exception is only logged at default level, with no
            // telemetry or dialog.
            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in a background thread", ex);
                return;
            }
            else
                LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string>()
            {
                {"Is Fatal", "true"},
            });

            // Flushing before the blocking dialog sends the report even if the process ends while
            // the dialog is open.
            Telemetric.Main.Flush();

            // Wait blocks until the dialog is closed.
            DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    new CriticalErrorDialogWindow()
                    {
                        DataContext = new CriticalErrorDialogViewModel(ex),
                        Topmost = true
                    }.ShowDialog();
                }, DispatcherPriority.Normal).Wait();

            // Runs only after the user closes the dialog.
            ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs eventArgs)
        {
            var ex = eventArgs.Exception;
            // Every path breaks, so the loop body runs exactly once.
            while (true)
            {
                if (ApplicationHelper.IsShuttingDown)
                {
                    LogSessions.Main.LogException("Unhanlded exception while shutting down in the main thread", ex);
                    // Handled is set on both paths, so WPF does not end the process itself; the
                    // app closes through ApplicationHelper instead.
                    eventArgs.Handled = true;
                    break;
                }

                LogSessions.Main.LogException("Unhandled exception in main thread", ex, Level.Fatal);
                Telemetric.Main.TrackException(ex, new Dictionary<string, string>()
                {
                    {"Is Fatal", "true"},
                });

                Telemetric.Main.Flush();
                // Set before the modal dialog, whose nested message loop could otherwise run while
                // the exception is still unhandled.
                eventArgs.Handled = true;
                new CriticalErrorDialogWindow()
                {
                    DataContext = new CriticalErrorDialogViewModel(ex),
                    Topmost = true
                }.ShowDialog();
                ApplicationHelper.ShutDown();
                break;
            }
        }
    }
}
