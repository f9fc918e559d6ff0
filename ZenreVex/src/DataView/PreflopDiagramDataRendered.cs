using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Draws the filled cells of a preflop diagram: a single diagram fills each cell with the
    /// colour of its action, a double one gives the raise colour to the cell's upper half and the
    /// call colour to its lower half. The drawn item under a point is the cell's hand id list.
    /// </summary>
    public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
    {
        private readonly List<PreflopDiagramCellRenderData> cells;
        private readonly double cellEdge;
        private readonly BrushCache brushCache;
        private readonly PreflopDiagramSize size;

        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, BrushCache brushCache, PreflopDiagramSize size)
        {
            this.cells = cells;
            this.cellEdge = cellEdge;
            this.brushCache = brushCache;
            this.size = size;
            Width = size.Edge;
            Height = size.Edge;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A transparent background makes the whole diagram hit-testable, empty cells too.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, size.Edge, size.Edge));

            foreach (var cell in cells)
            {
                var rect = new Rect(cell.Column * cellEdge, cell.Row * cellEdge, cellEdge, cellEdge);
                if (!cell.IsDouble)
                {
                    var color = cell.IsRaise ? cell.RaiseColor : cell.CallColor;
                    if (color != null)
                        dc.DrawRectangle(brushCache.GetBrush(color), null, rect);
                    continue;
                }

                if (cell.RaiseColor != null)
                    dc.DrawRectangle(brushCache.GetBrush(cell.RaiseColor), null, new Rect(rect.X, rect.Y, cellEdge, cellEdge / 2));
                if (cell.CallColor != null)
                    dc.DrawRectangle(brushCache.GetBrush(cell.CallColor), null, new Rect(rect.X, rect.Y + cellEdge / 2, cellEdge, cellEdge / 2));
            }
        }

        public object GetHitedDrawnElement(Point point)
        {
            if (point.X < 0 || point.Y < 0)
                return null;

            int row = (int)(point.Y / cellEdge), column = (int)(point.X / cellEdge);
            return cells.FirstOrDefault(x => x.Row == row && x.Column == column)?.Hands;
        }
    }
}
