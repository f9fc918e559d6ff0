using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The brushes a preflop diagram is drawn with, one set per allowed size and made once: the
    /// background under the cells, and the foreground over them (the grid lines and, for sizes with
    /// card markers, each cell's hand) drawn once into a cached bitmap.
    /// </summary>
    public static class PreflopDiagramBrushProvider
    {
        private static readonly Dictionary<int, Brush> backgrounds = new Dictionary<int, Brush>();
        private static readonly Dictionary<int, BitmapCacheBrush> foregrounds = new Dictionary<int, BitmapCacheBrush>();

        public static Brush GetBackgroundBrush(int sizeId)
        {
            lock (backgrounds)
            {
                if (!backgrounds.TryGetValue(sizeId, out var brush))
                {
                    brush = new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xEE));
                    brush.Freeze();
                    backgrounds.Add(sizeId, brush);
                }
                return brush;
            }
        }

        /// <summary>Null for a size with neither grid nor card markers.</summary>
        public static BitmapCacheBrush GetForegroundBrush(int sizeId)
        {
            lock (foregrounds)
            {
                if (!foregrounds.TryGetValue(sizeId, out var brush))
                {
                    var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(sizeId);
                    brush = size.Type == PreflopDiagramSizes.NoGridNoAbbreviations ? null : new BitmapCacheBrush(DrawForeground(size));
                    foregrounds.Add(sizeId, brush);
                }
                return brush;
            }
        }

        private static Visual DrawForeground(PreflopDiagramSize size)
        {
            var cellEdge = size.Edge / 13;
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                var pen = new Pen(new SolidColorBrush(Color.FromArgb(0x60, 0, 0, 0)), 0.5);
                pen.Freeze();
                // A transparent rectangle over the whole edge keeps the bitmap's bounds the
                // diagram's, so the brush stretches over the cells one to one.
                dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, size.Edge, size.Edge));
                for (int i = 1; i < 13; i++)
                {
                    dc.DrawLine(pen, new Point(i * cellEdge, 0), new Point(i * cellEdge, size.Edge));
                    dc.DrawLine(pen, new Point(0, i * cellEdge), new Point(size.Edge, i * cellEdge));
                }

                if (size.ShowCardMarkers)
                {
                    var typeface = new Typeface("Segoe UI");
                    for (byte cell = 0; cell < 169; cell++)
                    {
                        var text = new FormattedText(PreflopDiagramHelper.GetCellName(cell), CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                            typeface, cellEdge / 3, Brushes.Black, 1.0);
                        dc.DrawText(text, new Point((cell % 13) * cellEdge + (cellEdge - text.Width) / 2, (cell / 13) * cellEdge + (cellEdge - text.Height) / 2));
                    }
                }
            }
            return visual;
        }
    }
}
