/*
 * Saves and restores a window's placement through ConfigWindowsPositions.I, keyed by the window's
 * full type name. Setting Enable to true hooks SourceInitialized, which applies the stored
 * placement once the native handle exists, and Closing, which reads the current placement and
 * saves the configuration.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;

namespace ZenreVex.Common
{
    public class WindowPositionSaver
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(WindowPositionSaver),
                new PropertyMetadata(false, OnChangeValue));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnChangeValue(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Enable must be set before SourceInitialized fires, for example in XAML, or the
            // restore step is missed; setting false removes nothing.
            if ((bool)e.NewValue)
            {
                (d as Window).SourceInitialized += WindowPositionSaver_SourceInitialized;
                (d as Window).Closing += Window_Closing;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Window_Closing(object sender, System.EventArgs e)
        {
            var window = sender as Window;
            // Keying by type name means every instance of one window class shares a single saved
            // placement.
            ConfigWindowsPositions.I.SetPlacement(window.GetType().ToString(),
                    WindowPlacement.GetPlacement(new WindowInteropHelper(window).Handle));
            ConfigWindowsPositions.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WindowPositionSaver_SourceInitialized(object sender, System.EventArgs e)
        {
            var window = sender as Window;
            // The handle is valid here because SourceInitialized runs after the native window is
            // created and before it is shown.
            WindowPlacement.SetPlacement(new WindowInteropHelper(window).Handle,
                    ConfigWindowsPositions.I.GetPlacement(window.GetType().ToString()));
        }
    }
}
