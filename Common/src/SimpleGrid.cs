using System;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// A grid without rows and columns: every child is laid over the whole area, by its own
    /// alignment and margin. It is lighter than Grid for the many small cells of HUDs and diagrams.
    /// </summary>
    public class SimpleGrid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            double width = 0, height = 0;
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
                width = Math.Max(width, child.DesiredSize.Width);
                height = Math.Max(height, child.DesiredSize.Height);
            }
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
