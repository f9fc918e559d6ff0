/*
 * Runs application shutdown once. ShutDown sets a static flag, closes every window through the
 * dispatcher, and shows ShutDownWindow if the PsdCache reports changes after auto import. It then
 * runs ShutDownExecute, which publishes ApplicationClosing and stops the bundled database server
 * if it is active for the configured data directory. Last, ShutDownExecute disposes the GCNotifier
 * and calls Application.Current.Shutdown through the dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ZenreVex.Common
{
    public class ApplicationHelper
    {
        public static bool IsShuttingDown;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShutDown()
        {
            LogSessions.Main.EnterMethod("ApplicationHelper.ShutDown");

            // The flag is set before any other step and is never cleared, so every later call only
            // logs this warning and returns.
            if (IsShuttingDown)
            {
                LogSessions.Main.LogWarning("Trying to shutdown when IsShuttingDown == true");

                return;
            }

            IsShuttingDown = true;

            LogSessions.Main.LogMessage($"Shutting down. IsMainThread = {DispatcherHelper.IsMainThread()}");

            DispatcherHelper.InvokeIfNotSTA(() =>
            {
                CloseAllWindows();

                // Comparing with true treats a missing PsdCache (null) as no changes, so no window
                // is shown.
                if (global::Common.Workflow.Get<ZenreVex.Database.PsdCache>()?.HasChangedAfterAutoImport() == true)
                    new ShutDownWindow().Show();
            }, System.Windows.Threading.DispatcherPriority.Normal);

            // On the main thread the remaining work goes to a background task, so this call
            // returns without blocking the UI thread while the server is stopped.
            if (DispatcherHelper.IsMainThread())
                Task.Factory.StartNew(ShutDownExecute);
            else
                ShutDownExecute();

            LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShutDownExecute()
        {
            LogSessions.Main.EnterMethod("ApplicationHelper.ShutDownExecute");

            global::Common.Workflow.EventAggregator?.GetEvent<global::Common.CompositeEvents.ApplicationClosing>().Publish(null);

            if (global::Common.PgBundledServerHelper.IsServerActive(ZenreVex.Database.ConfigDbServer.I.DataDirectory))
            {
                LogSessions.Database.LogMessage("Stopping bundled server");
                global::Common.PgBundledServerHelper.StopServer(ZenreVex.Database.ConfigDbServer.I.DataDirectory);
            }

            var lShutDownAct = new Action(() =>
            {
                global::Common.Workflow.Get<global::Common.GCNotifier>()?.Dispose();
                Application.Current.Shutdown();
            });

            DispatcherHelper.InvokeIfNotSTA(lShutDownAct, System.Windows.Threading.DispatcherPriority.Normal);

            LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDownExecute");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CloseAllWindows()
        {
            // Each pass reads Windows again; walking from the last index down keeps the indexes
            // still to visit valid as closed windows drop out, and a Close that throws is ignored
            // so the remaining windows still close.
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                try
                {
                    Application.Current.Windows[i]?.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
