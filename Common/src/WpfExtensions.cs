using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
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

        /// <summary>
        /// A left click (press and release at the same place, so not a drag) closes the window,
        /// when the condition (if any) allows it.
        /// </summary>
        public static T ToCloseOnLeftClick<T>(this T wnd, bool value = true, Func<bool> condition = null) where T : Window
        {
            if (value)
                CloseOnClick(wnd, MouseButton.Left, condition);
            return wnd;
        }

        /// <summary>
        /// The window is at most as high as the screen's working area (its content scrolls).
        /// </summary>
        public static T ReduceHeightToFitWorkingArea<T>(this T wnd) where T : Window
        {
            wnd.MaxHeight = SystemParameters.WorkArea.Height;
            return wnd;
        }

        public static T WithMargin<T>(this T element, double left, double top, double right, double bottom) where T : FrameworkElement
        {
            element.Margin = new Thickness(left, top, right, bottom);
            return element;
        }

        /// <summary>
        /// The element in a vertical scroll viewer on a dark background; horizontal scrolling as
        /// asked.
        /// </summary>
        public static ScrollViewer PackedIntoDarkScrollViewer(this FrameworkElement element, bool horizontalScroll)
        {
            return new ScrollViewer
            {
                Content = element,
                Background = Brushes.Black,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = horizontalScroll ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled
            };
        }

        /// <summary>
        /// The action (a garbage collection, for example) runs when the window has closed.
        /// </summary>
        public static T ToForceGCOnClosed<T>(this T wnd, Action onClosed) where T : Window
        {
            wnd.Closed += (s, e) => onClosed();
            return wnd;
        }

        /// <summary>
        /// A right click (not a drag) closes the window, when the condition (if any) allows it.
        /// </summary>
        public static T ToCloseOnRightClick<T>(this T wnd, bool value = true, Func<bool> condition = null) where T : Window
        {
            if (value)
                CloseOnClick(wnd, MouseButton.Right, condition);
            return wnd;
        }

        private static void CloseOnClick(Window wnd, MouseButton button, Func<bool> condition)
        {
            Point pressed = default(Point);
            wnd.MouseDown += (s, e) =>
            {
                if (e.ChangedButton == button)
                    pressed = MousePositionProvider.GetMousePositionOnScreen();
            };
            wnd.MouseUp += (s, e) =>
            {
                if (e.ChangedButton == button && pressed == MousePositionProvider.GetMousePositionOnScreen() &&
                    (condition == null || condition()))
                    wnd.Close();
            };
        }

        /// <summary>
        /// A frozen brush of a colour text ("#AARRGGBB", "#RRGGBB" or a name), at the given opacity.
        /// </summary>
        public static SolidColorBrush ToBrush(this string color, double opacity = 1)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)) { Opacity = opacity };
            brush.Freeze();
            return brush;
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
        /// The dragged object of type T, or null when the drag carries none.
        /// </summary>
        public static T GetDragData<T>(this DragEventArgs e) where T : class
        {
            return e.Data.GetData(typeof(T)) as T;
        }

        /// <summary>
        /// The nearest ancestor of type T, up the visual tree, then up the logical tree.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            var current = element;
            while (current != null)
            {
                var parent = current is Visual ? VisualTreeHelper.GetParent(current) : null;
                current = parent ?? LogicalTreeHelper.GetParent(current);
                if (current is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Adds the child to the grid's cell (row, column, spans) at the given z-order.
        /// </summary>
        public static void AddChild(this Grid grid, UIElement child, int row, int column, int rowSpan = 1, int columnSpan = 1, int zIndex = 0)
        {
            Grid.SetRow(child, row);
            Grid.SetColumn(child, column);
            Grid.SetRowSpan(child, rowSpan);
            Grid.SetColumnSpan(child, columnSpan);
            Panel.SetZIndex(child, zIndex);
            grid.Children.Add(child);
        }

        /// <summary>
        /// Adds the child to the grid at the z-index, cell and spans given.
        /// </summary>
        public static void Add(this Grid grid, UIElement child, int zIndex, int row, int column, int rowSpan, int columnSpan)
        {
            grid.AddChild(child, row, column, rowSpan, columnSpan, zIndex);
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
