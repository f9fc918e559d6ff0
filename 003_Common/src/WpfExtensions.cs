using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Common
{
    public static class WpfExtensions
    {
        public static Point Center(this Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>Whether the two rectangles share some area (touching edges do not count).</summary>
        public static bool OverlayedBy(this Rect rect, Rect other)
        {
            return rect.X < other.X + other.Width && other.X < rect.X + rect.Width
                && rect.Y < other.Y + other.Height && other.Y < rect.Y + rect.Height;
        }

        public static Thickness Multiply(this Thickness thickness, double factor)
        {
            return new Thickness(thickness.Left * factor, thickness.Top * factor, thickness.Right * factor, thickness.Bottom * factor);
        }

        public static Thickness Shift(this Thickness thickness, double left, double top, double right, double bottom)
        {
            return new Thickness(thickness.Left + left, thickness.Top + top, thickness.Right + right, thickness.Bottom + bottom);
        }

        public static Point Shift(this Point point, double dx, double dy)
        {
            return new Point(point.X + dx, point.Y + dy);
        }

        public static Rect Shift(this Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        public static void ShiftMargin(this FrameworkElement element, double dx, double dy)
        {
            element.Margin = element.Margin.Shift(dx, dy, 0, 0);
        }

        /// <summary>
        /// The window that holds the element: up the visual tree, then up the logical tree (popups).
        /// </summary>
        public static Window FindParentWindow(this DependencyObject element)
        {
            var current = element;
            while (current != null)
            {
                var window = current as Window;
                if (window != null)
                    return window;
                var parent = current is Visual ? VisualTreeHelper.GetParent(current) : null;
                current = parent ?? LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// A point given in fractions of a size, in units of that size: (0.5, 0.25) in 800x600
        /// gives (400, 150).
        /// </summary>
        public static Point Scale(this Point point, double width, double height)
        {
            return new Point(point.X * width, point.Y * height);
        }

        /// <summary>
        /// Fades the element's opacity to the given value; with FillBehavior.Stop the opacity goes
        /// back to its own value when the fade ends.
        /// </summary>
        public static void AnimateOpacity(this UIElement element, double to, int durationMs, IEasingFunction easing = null,
            FillBehavior fillBehavior = FillBehavior.HoldEnd, Action onCompleted = null, int delayMs = 0)
        {
            var animation = new DoubleAnimation
            {
                To = to,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = easing,
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };
            if (onCompleted != null)
            {
                animation.Completed += (s, e) => onCompleted();
            }
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        /// <summary>
        /// Slides the element by a render translate from (fromX, fromY) to (toX, toY) and fades it
        /// to opacityTo (a negative value leaves the opacity alone).
        /// </summary>
        public static void AnimateTranslate(this UIElement element, double fromX, double fromY, double toX, double toY,
            EasingMode easeX, EasingMode easeY, double opacityTo, Action onCompleted = null, int durationMs = 300,
            bool keepOpacity = true, int delayMs = 0, int opacityDelayMs = 0)
        {
            var translate = new TranslateTransform(fromX, fromY);
            element.RenderTransform = translate;
            var animX = new DoubleAnimation(toX, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };
            var animY = new DoubleAnimation(toY, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };
            if (onCompleted != null)
            {
                animX.Completed += (s, e) => onCompleted();
            }
            translate.BeginAnimation(TranslateTransform.XProperty, animX);
            translate.BeginAnimation(TranslateTransform.YProperty, animY);
            if (opacityTo >= 0)
            {
                element.AnimateOpacity(opacityTo, durationMs, null, keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop, null, delayMs + opacityDelayMs);
            }
        }
    }
}
