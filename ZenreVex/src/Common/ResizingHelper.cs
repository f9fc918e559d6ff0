using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Turns the drag of a resize thumb into the change of the bounds it resizes.
    /// </summary>
    public static class ResizingHelper
    {
        /// <summary>
        /// A left or top thumb moves that edge (the position shifts, the size shrinks); a right or
        /// bottom one only changes the size; a centre one leaves that axis alone.
        /// </summary>
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlignment)
        {
            double x = 0, y = 0, width = 0, height = 0;
            if (thumbHorizontalAlignment == HorizontalAlignment.Left)
            {
                x = shiftX;
                width = -shiftX;
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right)
                width = shiftX;

            if (thumbVerticalAlignment == VerticalAlignment.Top)
            {
                y = shiftY;
                height = -shiftY;
            }
            else if (thumbVerticalAlignment == VerticalAlignment.Bottom)
                height = shiftY;

            return new DeltaSize(x, y, width, height);
        }
    }
}
