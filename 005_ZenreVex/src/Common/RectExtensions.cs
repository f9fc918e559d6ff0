using System;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Rounding of item bounds, which are stored in whole pixels (IntRect).
    /// </summary>
    public static class RectExtensions
    {
        public static IntRect Rounded(this IntRect rect, int decimals)
        {
            return rect;
        }

        /// <summary>The rectangle in whole pixels; an empty or NaN size becomes 0.</summary>
        public static IntRect Rounded(this Rect rect, int decimals)
        {
            if (rect.IsEmpty)
                return new IntRect();
            return new IntRect(ToInt(rect.X), ToInt(rect.Y), ToInt(rect.Width), ToInt(rect.Height));
        }

        private static int ToInt(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value) ? 0 : (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }
    }
}
