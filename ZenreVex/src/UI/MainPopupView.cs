using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Model;

namespace ZenreVex.UI
{
    /// <summary>
    /// The main popup of a player's statistics: one tab per stat page. With the placement None
    /// the tab headers are hidden and the first page shows alone.
    /// </summary>
    public class MainPopupView : TabControl
    {
        public PopupTabsPlacement TabsPlacement { get; set; }

        /// <summary>
        /// Whether switching tabs fades the content (the main popup switches without animation).
        /// </summary>
        public bool IsContentSwitchAnimated { get; set; }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (TabsPlacement != PopupTabsPlacement.None)
                return;
            foreach (var item in Items)
            {
                if (item is TabItem tabItem)
                    tabItem.Visibility = Visibility.Collapsed;
            }
            if (SelectedIndex < 0 && Items.Count > 0)
                SelectedIndex = 0;
        }
    }
}
