using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A popup window the user pinned (by moving it) stays open when its popup chain closes.
    /// </summary>
    public static class PinableWindowHelper
    {
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached(
            "IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinnedProperty, value);
        }

        /// <summary>
        /// Moving the window pins it.
        /// </summary>
        public static T ToPinOnMoved<T>(this T window, bool value = true) where T : Window
        {
            if (value)
                MovingHelper.AddMovedHandler(window, (s, e) => SetIsPinned(window, true));
            return window;
        }

        /// <summary>
        /// A right mouse press pins the window.
        /// </summary>
        public static T ToPinOnRightClick<T>(this T window, bool value = true) where T : Window
        {
            if (value)
                window.MouseRightButtonDown += (s, e) => SetIsPinned(window, true);
            return window;
        }

        /// <summary>
        /// Any mouse press pins the window.
        /// </summary>
        public static T ToPinOnMouseClick<T>(this T window, bool value = true) where T : Window
        {
            if (value)
                window.MouseDown += (s, e) => SetIsPinned(window, true);
            return window;
        }

        public static void CloseIfNotPinned(Window window)
        {
            if (!GetIsPinned(window))
                window.Close();
        }
    }
}
