/*
 * Logical description of a window: GetRootView creates a new Window on each call, and the class
 * also carries Left, Right and IsTranparent values.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.DataView
{
    public class WindowLogical : FrameworkElementLogical
    {
        public double Left;
        public double Right;
        public bool IsTranparent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new Window();
        }
    }
}
