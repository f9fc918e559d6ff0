using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Completes a popup whose root view was made alone (GetRootView): builds the views of the
    /// root's children into it and opens the popup on the given page.
    /// </summary>
    public static class ManualPopupHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializePopup(FrameworkElement rootView, FrameworkElementLogical rootLogical,
            FrameworkElementLogical popupLogical, int pageIndex)
        {
            rootLogical.RootView = rootView;
            ManualTreeHelper.SetLogicalView(rootView, rootLogical);
            ManualTreeHelper.AddChildren(rootLogical, rootView, null);
            rootLogical.RequiresUpdate = false;

            if (popupLogical.RootView is TabControl tabControl && pageIndex < tabControl.Items.Count)
                tabControl.SelectedIndex = pageIndex;
        }
    }
}
