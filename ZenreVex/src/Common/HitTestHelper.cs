using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The element under the mouse in any of the program's windows, topmost window first.
    /// </summary>
    public static class HitTestHelper
    {
        public static UIElement GetElementUnderMouse()
        {
            var application = Application.Current;
            if (application == null)
                return null;

            var screenPoint = MousePositionProvider.GetMousePositionOnScreen();
            // Topmost windows are tried first. OrderByDescending is a stable sort, so the other
            // windows keep their Application.Windows order.
            foreach (var window in application.Windows.OfType<Window>().Where(x => x.IsVisible).OrderByDescending(x => x.Topmost))
            {
                // PointFromScreen throws for a window with no presentation source, so such a
                // window is skipped.
                if (PresentationSource.FromVisual(window) == null)
                    continue;
                var point = window.PointFromScreen(screenPoint);
                if (point.X < 0 || point.Y < 0 || point.X > window.ActualWidth || point.Y > window.ActualHeight)
                    continue;
                UIElement found = null;
                VisualTreeHelper.HitTest(window, null, result =>
                {
                    found = result.VisualHit as UIElement;
                    // Visuals that are not UIElements are passed over until the first UIElement is
                    // hit.
                    return found != null ? HitTestResultBehavior.Stop : HitTestResultBehavior.Continue;
                }, new PointHitTestParameters(point));
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
