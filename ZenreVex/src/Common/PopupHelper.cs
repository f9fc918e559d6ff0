using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks the windows that are main popups (a player's statistics), as against stat popups.
    /// </summary>
    public static class PopupHelper
    {
        public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached(
            "IsMainPopup", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

        public static bool GetIsMainPopup(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMainPopupProperty);
        }

        public static void SetIsMainPopup(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMainPopupProperty, value);
        }
    }
}
