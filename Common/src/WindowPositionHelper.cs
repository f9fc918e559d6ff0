using System;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Places windows near the mouse and keeps them inside the screen's working area (the
    /// virtual screen's bounds, which span all monitors).
    /// </summary>
    public static class WindowPositionHelper
    {
        public static readonly DependencyProperty AdjustPositionToFitMonitorProperty = DependencyProperty.RegisterAttached(
            "AdjustPositionToFitMonitor", typeof(bool), typeof(WindowPositionHelper), new PropertyMetadata(false, OnAdjustPositionToFitMonitorChanged));

        public static bool GetAdjustPositionToFitMonitor(DependencyObject obj)
        {
            return (bool)obj.GetValue(AdjustPositionToFitMonitorProperty);
        }

        /// <summary>
        /// Whenever the window changes its size (a popup that sizes to its content), it is moved
        /// back inside the screen.
        /// </summary>
        public static void SetAdjustPositionToFitMonitor(DependencyObject obj, bool value)
        {
            obj.SetValue(AdjustPositionToFitMonitorProperty, value);
        }

        private static void OnAdjustPositionToFitMonitorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            if (window == null)
                return;
            if ((bool)e.NewValue)
                window.SizeChanged += OnSizeChanged;
            else
                window.SizeChanged -= OnSizeChanged;
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            FitToScreen((Window)sender, e.NewSize.Width, e.NewSize.Height);
        }

        /// <summary>
        /// The window opens at the mouse, shifted by dx and dy, and inside the screen.
        /// </summary>
        public static void SetToOpenNearMouseToFitMonitor(Window window, double dx, double dy)
        {
            var mouse = MousePositionProvider.GetMousePositionOnScreen();
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = mouse.X + dx;
            window.Top = mouse.Y + dy;
            window.Loaded += (s, e) => FitToScreen(window, window.ActualWidth, window.ActualHeight);
        }

        /// <summary>
        /// The window opens centred on the mouse, inside the screen.
        /// </summary>
        public static T SetOpenInCenterMouse<T>(this T window) where T : Window
        {
            var mouse = MousePositionProvider.GetMousePositionOnScreen();
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = mouse.X;
            window.Top = mouse.Y;
            window.Loaded += (s, e) =>
            {
                window.Left = mouse.X - window.ActualWidth / 2;
                window.Top = mouse.Y - window.ActualHeight / 2;
                FitToScreen(window, window.ActualWidth, window.ActualHeight);
            };
            return window;
        }

        private static void FitToScreen(Window window, double width, double height)
        {
            var right = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth;
            var bottom = SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight;
            window.Left = Math.Max(SystemParameters.VirtualScreenLeft, Math.Min(window.Left, right - width));
            window.Top = Math.Max(SystemParameters.VirtualScreenTop, Math.Min(window.Top, bottom - height));
        }
    }
}
