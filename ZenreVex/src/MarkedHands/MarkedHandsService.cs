/*
 * Keeps one marked-hands window: an open one is restored from minimized and brought forward, and
 * otherwise a new one is created and shown.
 */
using System.Windows;

using Common;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsService
    {
        #region Public Methods and Operators

        public static void OpenMarkedHandsWindow()
        {
            var opened = AppWindowsHelper.FindWindow(x => x.GetType() == typeof(MarkedHandsWindow));
            if (opened != null)
            {
                if (opened.WindowState == WindowState.Minimized)
                {
                    opened.WindowState = WindowState.Normal;
                }
                opened.Activate();
                return;
            }
            // Each new window gets a fresh view model, so no state carries over from a window that
            // was closed.
            new MarkedHandsWindow { DataContext = new MarkedHandsWindowViewModel() }.SetOpenInCenterMouse().Show();
        }

        #endregion
    }
}
