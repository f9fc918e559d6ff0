/*
 * Clips the child to the rounded area inside the border strokes on each render, so content does
 * not show past the rounded corners.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialGglDesign
{
    /// <summary>
    /// A border that clips its child to its own rounded inner edge.
    /// </summary>
    public class ClippingBorder : Border
    {
        protected override void OnRender(DrawingContext dc)
        {
            var child = Child;
            if (child != null)
            {
                // Max(0, …) keeps the size from going negative when the borders are wider than the
                // element, since Rect rejects negative sizes.
                var inner = new Rect(BorderThickness.Left, BorderThickness.Top,
                    System.Math.Max(0, ActualWidth - BorderThickness.Left - BorderThickness.Right),
                    System.Math.Max(0, ActualHeight - BorderThickness.Top - BorderThickness.Bottom));
                // The top-left radius serves all four corners. CornerRadius 8 with a left border
                // of 2 gives a radius of 7.
                var radius = System.Math.Max(0, CornerRadius.TopLeft - BorderThickness.Left / 2);
                var clip = new RectangleGeometry(inner, radius, radius);
                clip.Freeze();
                child.Clip = clip;
            }
            base.OnRender(dc);
        }
    }
}
