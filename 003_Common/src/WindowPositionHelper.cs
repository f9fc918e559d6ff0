using System.Windows;

namespace Common
{
    /// <summary>
    /// Where windows open on the screen.
    /// </summary>
    public static class WindowPositionHelper
    {
        /// <summary>
        /// The window opens centred on the mouse; returns the window for a following Show.
        /// </summary>
        public static T SetOpenInCenterMouse<T>(this T window) where T : Window
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Loaded += (s, e) =>
            {
                var mouse = MousePositionProvider.GetMousePositionOnScreen();
                window.Left = mouse.X - window.ActualWidth / 2;
                window.Top = mouse.Y - window.ActualHeight / 2;
            };
            return window;
        }
    }
}
