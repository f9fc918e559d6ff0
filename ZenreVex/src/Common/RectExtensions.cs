using System;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Rounding of item bounds, which are stored in whole pixels (IntRect).
    /// </summary>
    public static class RectExtensions
    {
        /// <summary>
        /// The rectangle with the margin taken off each side.
        /// </summary>
        public static Rect SubsctractMargin(this Rect rect, double margin)
        {
            return new Rect(rect.X + margin, rect.Y + margin, Math.Max(0, rect.Width - 2 * margin), Math.Max(0, rect.Height - 2 * margin));
        }

        /// <summary>
        /// The rectangle with its top edge moved up by value (down for a negative value); the bottom stays.
        /// </summary>
        public static Rect ExtentTop(this Rect rect, double value)
        {
            return new Rect(rect.X, rect.Y - value, rect.Width, Math.Max(0, rect.Height + value));
        }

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
