/*
 * Logical description of a tab: GetRootView creates a TabItem captioned with the current Header,
 * and AddChild sets the child as its single Content, replacing any earlier child.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class TabItemLogical : FrameworkElementLogical
    {
        public string Header;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new TabItem()
            {
                Header = Header,
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as TabItem).Content = child;
        }
    }
}
