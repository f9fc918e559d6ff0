using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.DataProcessor
{
    /// <summary>
    /// The dispatcher of the program's UI thread, for work that must run in step with the views.
    /// </summary>
    public static class VsyncDispatcher
    {
        public static Dispatcher CurrentDispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
    }
}
