/*
 * Draws up to four win-graph series as line segments between consecutive points, each series with
 * its own pen colour. The point list and the four visibility flags are dependency properties
 * registered with AffectsRender, so setting any of them makes WPF call OnRender again. The pens
 * are static and frozen once in the static constructor, so every instance shares them. OnRender
 * walks the list in pairs, building each endpoint from a point's X and one series value and
 * passing it through Scale with the element's rendered width and height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView {
    public class WinGraphLines : FrameworkElement {
        /// <summary>
        /// Defaults to null, which OnRender treats like an empty list and draws nothing.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register("Points", typeof(List<WinGraphPoint>), typeof(WinGraphLines), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// All four flags default to true, so every series is drawn until it is turned off.
        /// </summary>
        public static readonly DependencyProperty IsNetWonVisibleProperty = DependencyProperty.Register("IsNetWonVisible", typeof(bool), typeof(WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IsAllinEvVisibleProperty = DependencyProperty.Register("IsAllinEvVisible", typeof(bool), typeof(WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IsWonAtSdVisibleProperty = DependencyProperty.Register("IsWonAtSdVisible", typeof(bool), typeof(WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty IsWonWithoutSdVisibleProperty = DependencyProperty.Register("IsWonWithoutSdVisible", typeof(bool), typeof(WinGraphLines), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// These two pens are created by field initialisers, which run before the static
        /// constructor body that freezes them.
        /// </summary>
        private static Pen netWonPen = new Pen("#11bb73".ToBrush(), 2);
        private static Pen allinEvPen = new Pen("#fdff51".ToBrush(), 2);
        private static Pen wonAtSdPen;
        private static Pen wonWithoutSdPen;
        public List<WinGraphPoint> Points {
            get { return (List<WinGraphPoint>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public bool IsNetWonVisible {
            get { return (bool)GetValue(IsNetWonVisibleProperty); }
            set { SetValue(IsNetWonVisibleProperty, value); }
        }

        public bool IsAllinEvVisible {
            get { return (bool)GetValue(IsAllinEvVisibleProperty); }
            set { SetValue(IsAllinEvVisibleProperty, value); }
        }

        public bool IsWonAtSdVisible {
            get { return (bool)GetValue(IsWonAtSdVisibleProperty); }
            set { SetValue(IsWonAtSdVisibleProperty, value); }
        }

        public bool IsWonWithoutSdVisible {
            get { return (bool)GetValue(IsWonWithoutSdVisibleProperty); }
            set { SetValue(IsWonWithoutSdVisibleProperty, value); }
        }

        /// <summary>
        /// Freezing makes the shared pens unmodifiable, so WPF can use them from any thread and
        /// skip change tracking while rendering.
        /// </summary>
        static WinGraphLines() {
            netWonPen.Freeze();
            allinEvPen.Freeze();
            wonAtSdPen = new Pen("#3c9ff4".ToBrush(), 2);
            wonAtSdPen.Freeze();
            wonWithoutSdPen = new Pen("#e53e74".ToBrush(), 2);
            wonWithoutSdPen.Freeze();
        }

        /// <summary>
        /// With a single point the loop body never runs, so at least two points are needed before
        /// anything is drawn.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext) {
            if (Points == null || Points.Count == 0) {
                return;
            }
            // previous trails current by one index, so each pass draws the segment from point x-1
            // to point x for every visible series.
            WinGraphPoint previous = Points[0];
            for (int x = 1; x < Points.Count; x++) {
                WinGraphPoint current = Points[x];
                // Series are drawn in this order, so net won, drawn last, sits on top wherever
                // lines cross.
                if (IsAllinEvVisible) {
                    drawingContext.DrawLine(allinEvPen, new Point(previous.X, previous.AllinEv).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AllinEv).Scale(RenderSize.Width, RenderSize.Height));
                }
                if (IsWonAtSdVisible) {
                    drawingContext.DrawLine(wonAtSdPen, new Point(previous.X, previous.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWonAtSd).Scale(RenderSize.Width, RenderSize.Height));
                }
                if (IsWonWithoutSdVisible) {
                    drawingContext.DrawLine(wonWithoutSdPen, new Point(previous.X, previous.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWonWithoutSd).Scale(RenderSize.Width, RenderSize.Height));
                }
                if (IsNetWonVisible) {
                    drawingContext.DrawLine(netWonPen, new Point(previous.X, previous.AmountWon).Scale(RenderSize.Width, RenderSize.Height), new Point(current.X, current.AmountWon).Scale(RenderSize.Width, RenderSize.Height));
                }
                // Moving previous forward here joins each segment to the next, so every series
                // forms an unbroken line.
                previous = current;
            }
        }
    }
}
