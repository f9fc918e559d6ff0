/*
 * Builds a WPF Border from the node's thickness, corner radius and optional brush strings, then
 * applies the shared layout through SetProperties. A child view is put in later by
 * ManualTreeHelper through the base AddChild, which sets the Border's Child.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Logical element for a Border around one child (a popup's frame, for example).
    /// </summary>
    public class BorderLogical : FrameworkElementLogical
    {
        public string Background;
        public string BorderBrush;
        public double BorderThickness;
        public double CornerRadius;

        public BorderLogical()
        {
        }

        public BorderLogical(FrameworkElementLogical child)
        {
            Children.Add(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            var border = new Border
            {
                BorderThickness = new Thickness(BorderThickness),
                CornerRadius = new CornerRadius(CornerRadius)
            };
            // A null brush string leaves the Border's default brush.
            if (Background != null)
                border.Background = Background.ToBrush();
            if (BorderBrush != null)
                border.BorderBrush = BorderBrush.ToBrush();
            return SetProperties(border);
        }
    }
}
