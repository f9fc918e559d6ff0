using System.Windows;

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

        public static void CloseIfNotPinned(Window window)
        {
            if (!GetIsPinned(window))
                window.Close();
        }
    }
}
