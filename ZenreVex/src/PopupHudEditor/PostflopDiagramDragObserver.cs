/*
 * Tracks a postflop diagram being resized inside its table. During the drag it highlights every
 * cell the diagram's bounds touch. On completion it grows that set into a rectangle that no merged
 * cell crosses, merges the rectangle into one cell, moves the diagram there and makes it fill that
 * cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Follows the resizing of a postflop diagram over its table: highlights the cells the new
    /// bounds cover, and at the end merges them into the one cell that holds the diagram.
    /// </summary>
    public class PostflopDiagramDragObserver : IDragObserver
    {
        private readonly PostflopDiagramCellContentViewModel diagram;

        public PostflopDiagramDragObserver(PostflopDiagramCellContentViewModel diagram)
        {
            this.diagram = diagram;
        }

        public void OnDragStarted()
        {
        }

        public void OnDragDelta()
        {
            var table = diagram.ParentCell.ParentTable;
            table.UnhighlightAllCells();
            GetCoveredCells().ForEach(x => x.IsHighLighted = true);
        }

        public void OnDragCompleted()
        {
            var table = diagram.ParentCell.ParentTable;
            var covered = GetCoveredCells().ToList();
            table.UnhighlightAllCells();
            if (covered.Count == 0)
                return;

            // The area grows until no cell sticks out of it, so merging it overlaps nothing.
            var area = GetArea(covered);
            List<StatsTableCellViewModel> inArea;
            while (true)
            {
                // A cell is in the area when its span overlaps the area on both axes: with the
                // area on columns 1 and 2, a cell at column 0 with span 2 qualifies because 0 + 2
                // > 1, so the next area starts at column 0.
                inArea = table.Cells.Where(x => x.Column <= area.Right - 1 && x.Column + x.ColumnSpan > area.X && x.Row <= area.Bottom - 1 && x.Row + x.RowSpan > area.Y).ToList();
                var grown = GetArea(inArea);
                if (grown.Equals(area))
                    break;
                area = grown;
            }

            var parent = diagram.ParentCell;
            // If the diagram's cell already has exactly the area's position and spans, nothing is
            // merged.
            if (parent.Column == area.X && parent.Row == area.Y && parent.ColumnSpan == area.Width && parent.RowSpan == area.Height)
                return;

            // Merged cells inside the area are split first; then every cell of the area is merged
            // into one target.
            inArea.Where(x => x.IsWide()).ToList().ForEach(table.UnmergeCell);
            var target = table.MergeCells(table.GetCells(area).ToList());
            if (target != parent)
            {
                // When the merged cell is a different one, the diagram moves into it and its old
                // cell is left with empty text.
                target.SetContent(diagram);
                parent.SetTextContent(string.Empty);
                diagram.SetParentCell(target);
            }
            // The target cell stretches its content and has no padding, so the diagram fills the
            // merged area.
            target.SetAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch);
            target.SetPadding(new Thickness());
        }

        private IEnumerable<StatsTableCellViewModel> GetCoveredCells()
        {
            var table = diagram.ParentCell.ParentTable;
            // The diagram's resizing bounds are relative to its own cell, so the cell's position
            // is added to get table coordinates.
            var cellBounds = table.GetCellBounds(diagram.ParentCell);
            var bounds = diagram.ResizingContainerBounds;
            var area = new Rect(cellBounds.X + bounds.X, cellBounds.Y + bounds.Y, bounds.Width, bounds.Height);
            return table.GetCellsIntersectingWith(area).Where(x => x != null).Distinct();
        }

        private static IntRect GetArea(IList<StatsTableCellViewModel> cells)
        {
            int minColumn = cells.Min(x => x.Column), minRow = cells.Min(x => x.Row);
            int maxColumn = cells.Max(x => x.Column + x.ColumnSpan), maxRow = cells.Max(x => x.Row + x.RowSpan);
            return new IntRect(minColumn, minRow, maxColumn - minColumn, maxRow - minRow);
        }
    }
}
