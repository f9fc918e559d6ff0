/*
 * Publishes the centre of a ScrollViewer's visible viewport, in content coordinates, as an
 * attached CenterPoint that bindings can read. Turning IsTrackingEnabled on subscribes to
 * ScrollChanged, and each scroll or viewport change recomputes the point.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class VisibleArea
    {
        public static readonly DependencyProperty IsTrackingEnabledProperty =
            DependencyProperty.RegisterAttached("IsTrackingEnabled", typeof(bool), typeof(VisibleArea),
                new PropertyMetadata(false, OnTrackingChanged));

        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.RegisterAttached("CenterPoint", typeof(Point), typeof(VisibleArea),
                new PropertyMetadata(new Point()));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsTrackingEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTrackingEnabledProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsTrackingEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTrackingEnabledProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetCenterPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(CenterPointProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCenterPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(CenterPointProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnTrackingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true on a ScrollViewer subscribes; turning it off leaves the
            // handler in place, and the point stays at its default (0,0) until the first
            // ScrollChanged.
            if ((bool)e.NewValue && d is ScrollViewer)
            {
                ScrollViewer sw = (ScrollViewer)d;
                // Example: HorizontalOffset 100 and ViewportWidth 400 give X = 100 + 200 = 300; Y
                // comes from the vertical values in the same way.
                sw.ScrollChanged += (s, e1) => { SetCenterPoint(d, new Point(sw.HorizontalOffset + (sw.ViewportWidth / 2), sw.VerticalOffset + (sw.ViewportHeight / 2))); };
            }
        }
    }
}
