/*
 * Logical description of a DockPanel: GetRootView creates a fresh DockPanel and AddChild appends
 * each child to its Children, so rootView must be a DockPanel.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class DockPanelLogical : FrameworkElementLogical
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new DockPanel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as DockPanel).Children.Add(child);
        }
    }
}
