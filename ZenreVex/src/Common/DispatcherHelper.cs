using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Runs actions on the program's UI thread: the Dispatcher that the start registers in Workflow.
    /// </summary>
    public static class DispatcherHelper
    {
        private static Dispatcher Dispatcher
        {
            get { return global::Common.Workflow.Get<Dispatcher>(); }
        }

        public static bool IsMainThread()
        {
            return Dispatcher.CheckAccess();
        }

        /// <summary>
        /// On the UI thread the action runs at once and a finished task is returned, so a caller
        /// there may wait on it; elsewhere it is queued to the UI thread and its task returned.
        /// </summary>
        public static Task Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (IsMainThread())
            {
                action();
                return Task.CompletedTask;
            }

            return Dispatcher.InvokeAsync(action, priority).Task;
        }

        public static Task InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            return Invoke(action, priority);
        }
    }
}
