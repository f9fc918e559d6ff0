/*
 * Lays out a grid of stat cells and works out their rendered sizes, handles selection and focus,
 * accepts dropped postflop diagrams, and detects overlapping cells. Column widths and row heights
 * come from the actual sizes of cells that start in them. Positions are running sums of those
 * sizes, so every bounds and hit-test method depends on cells already holding measured sizes. Cell
 * focus and selection events keep SelectedCells and AlignmentDialog in step, and changes to
 * SelectedCells refresh IsSelectionEmpty. A drop works in two steps: OnDragOver marks the target
 * cells and remembers them in flj, then Receive grows the grid, merges the target cells, fills the
 * result and clears those marks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        #region Actual size

        /// <summary>
        /// Returns the width of the first cell in this column that spans exactly one column.
        /// When every cell starting in it spans more, the one with the smallest span gives its width.
        /// </summary>
        public double GetColumnActualWidth(int column)
        {
            double w = 0.0;
            // Starting at int.MaxValue makes the first multi-span cell set w. A column with no
            // cell starting in it measures 0.
            int minCspan = int.MaxValue;
            foreach (StatsTableCellViewModel cellViewModel in Cells.Where(cell => cell.Column == column))
            {
                // Example: column 2 holds a cell spanning 3 and then one spanning 1. The loop
                // returns the single-span width as soon as it reaches it, whatever came before.
                if (cellViewModel.ColumnSpan == 1)
                    return cellViewModel.ActualWidth;

                if (cellViewModel.ColumnSpan < minCspan)
                {
                    minCspan = cellViewModel.ColumnSpan;
                    w = cellViewModel.ActualWidth;
                }
            }

            return w;
        }

        /// <summary>
        /// Sums the widths of columns startColumn through startColumn + columnSpan - 1, so start 2
        /// with span 3 adds columns 2, 3 and 4. A span of zero or less gives 0.
        /// </summary>
        public double GetColumnsActualWidth(int startColumn, int columnSpan)
        {
            double w = 0.0;
            for (int c = startColumn; c < startColumn + columnSpan; c++)
                w += GetColumnActualWidth(c);

            return w;
        }

        /// <summary>
        /// Uses the same rule as for columns: the first cell starting in this row with RowSpan 1,
        /// else the one with the smallest span, else 0.
        /// </summary>
        public double GetRowActualHeight(int row)
        {
            double h = 0.0;
            int minRspan = int.MaxValue;
            foreach (StatsTableCellViewModel cellViewModel in Cells.Where(cell => cell.Row == row))
            {
                if (cellViewModel.RowSpan == 1)
                    return cellViewModel.ActualHeight;

                if (cellViewModel.RowSpan < minRspan)
                {
                    minRspan = cellViewModel.RowSpan;
                    h = cellViewModel.ActualHeight;
                }
            }

            return h;
        }

        public double GetRowsActualHeight(int startRow, int rowSpan)
        {
            double h = 0.0;
            for (int c = startRow; c < startRow + rowSpan; c++)
                h += GetRowActualHeight(c);

            return h;
        }

        /// <summary>
        /// The offset sums the measured widths and heights of all earlier columns and rows; a cell
        /// at column 2 gets x = width(0) + width(1). The size is the cell's own actual size, so a
        /// spanning cell covers its whole span.
        /// </summary>
        public Rect GetCellBounds(StatsTableCellViewModel cell)
        {
            double x = 0;
            for (int i = 0; i < cell.Column; i++)
                x += GetColumnActualWidth(i);

            double y = 0;
            for (int i = 0; i < cell.Row; i++)
                y += GetRowActualHeight(i);

            return new Rect(x, y, cell.ActualWidth, cell.ActualHeight);
        }

        /// <summary>
        /// Zeroes the table's measured size and returns every cell to its default size. Bounds
        /// queries give zeros until cells are measured again.
        /// </summary>
        public void SetDefaultActualSize()
        {
            ActualHeight = 0;
            ActualWidth = 0;
            Cells.ForEach(cell => cell.SetActualSizeToDefault());
        }

        /// <summary>
        /// Reaches the full table height, so a hit test only has to match the column's horizontal
        /// extent.
        /// </summary>
        public Rect GetColumnBounds(int column)
        {
            double x = 0.0;
            for (int c = 0; c < column; c++)
                x += GetColumnActualWidth(c);

            return new Rect(x, 0, GetColumnActualWidth(column), ActualHeight);
        }

        public Rect GetRowBounds(int row)
        {
            double y = 0.0;
            for (int c = 0; c < row; c++)
                y += GetRowActualHeight(c);

            return new Rect(0, y, ActualWidth, GetRowActualHeight(row));
        }

        public bool IsColumnIntersectsWith(int col, Rect area)
        {
            return area.IntersectsWith(GetColumnBounds(col));
        }

        public bool IsRowIntersectsWith(int row, Rect area)
        {
            return area.IntersectsWith(GetRowBounds(row));
        }

        /// <summary>
        /// Yields lazily, row by row, for every row and column pair whose bounds both meet the
        /// area. Only the cell starting exactly at that position is found, so a position covered by
        /// a span from another cell yields null.
        /// </summary>
        public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
        {
            for (int i = 0; i < RowsCount; i++)
            {
                if (!IsRowIntersectsWith(i, area))
                    continue;

                for (int j = 0; j < ColumnsCount; j++)
                {
                    if(IsColumnIntersectsWith(j, area))
                        yield return Cells.FirstOrDefault(cell => cell.Column == j && cell.Row == i);
                }
            }
        }

        #endregion Actual size

        /// <summary>
        /// Groups every cell change into one undo step. When borderOptions is null, thickness is
        /// computed from template.Value, but the raw null is still passed to SetBorder with the
        /// template.
        /// </summary>
        public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template)
        {
            using (new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
            {
                foreach (StatsTableCellViewModel cell in SelectedCells)
                {
                    cell.SetBorder(StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells, borderOptions ?? template.Value), borderOptions, template);
                }
            }
        }

        /// <summary>
        /// Mirrors the cell's IsSelected into SelectedCells without duplicates. With no focused
        /// cell, a new alignment dialog replaces the current one, so the table-level dialog serves
        /// the whole selection.
        /// </summary>
        private void OnCellSelectionChanged(StatsTableCellViewModel cell)
        {
            if (cell.IsSelected) // Add to selected
                SelectedCells.AddIfNotContains(cell);
            else
                SelectedCells.RemoveIfExists(cell);

            if (FocusedCell == null)
                CreateAlignmentDialog();
        }

        /// <summary>
        /// Unfocuses the old cell first so that only one cell stays focused. The new cell also
        /// joins the selection and lends its own alignment dialog to the table.
        /// </summary>
        private void OnCellFocused(StatsTableCellViewModel cell)
        {
            if (FocusedCell != null && FocusedCell.IsFocused)
                FocusedCell.IsFocused = false;

            FocusedCell = cell;
            SelectedCells.AddIfNotContains(cell);
            AlignmentDialog = cell.AlignmentDialog;
        }

        /// <summary>
        /// Clears focus only when the current cell reports the change, so an event from a cell
        /// focused earlier cannot drop the newer focus.
        /// </summary>
        private void OnCellUnfocused(StatsTableCellViewModel cell)
        {
            if (cell == FocusedCell)
                FocusedCell = null;
        }

        private void OnSelectedCellsChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            IsSelectionEmpty = SelectedCells.Count == 0;
            UpdateDisplayOptionsMarkerOnSelection();
        }

        private void ResetAlignmentDialogs(IEnumerable<StatsTableCellViewModel> cells)
        {
            cells.ForEach(cell => cell.AlignmentDialog = null);
        }

        /// <summary>
        /// Returns true only for two or more cells that cover every grid position in their bounding
        /// box, counting spans. Example: (0,0) and (1,0), each span 1, cover columns 0 to 1 of row
        /// 0, so true. (0,0) and (2,0) leave column 1 uncovered, so false. A single cell is false.
        /// </summary>
        public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
        {
            if (cells.Count <= 1) return false;

            int minColumn = int.MaxValue;
            int minRow = int.MaxValue;
            int maxColumn = 0;
            int maxRow = 0;
            foreach (StatsTableCellViewModel cell in cells)
            {
                if (cell.Column < minColumn)
                    minColumn = cell.Column;
                if (cell.Row < minRow)
                    minRow = cell.Row;
                if (cell.Column + cell.ColumnSpan - 1 > maxColumn)
                    maxColumn = cell.Column + cell.ColumnSpan - 1;
                if (cell.Row + cell.RowSpan - 1 > maxRow)
                    maxRow = cell.Row + cell.RowSpan - 1;
            }

            if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
                return false;

            for (int column = minColumn; column <= maxColumn; column++)
            {
                for (int row = minRow; row <= maxRow; row++)
                {
                    if (!cells.Any(cell => cell.Column <= column && (cell.Column + cell.ColumnSpan - 1) >= column && cell.Row <= row &&
                                           cell.Row + cell.RowSpan - 1 >= row))
                        return false;
                }
            }

            return true;
        }

        private void CreateAlignmentDialog()
        {
            AlignmentDialog = new AlignmentDialogViewModel();
            AlignmentDialog.AlignmentChanged += OnAlignmentChanged;
        }

        private void OnCellChanged(StatsTableCellViewModel cell)
        {
        }

        #region IDropReceiver

        /// <summary>
        /// Sets AvoidSaveMark on the cells under the target rectangle, clears it on cells marked by
        /// the previous call that are no longer covered, then stores the new set in flj for the
        /// next call and for Receive. Always accepts the drag.
        /// </summary>
        public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
        {
            var cellsRect = GetCellsToInsertPostlopDiagram(dragInfo);
            var cellsToHighlight = GetCells(cellsRect).ToList();
            cellsToHighlight.ForEach(c => c.AvoidSaveMark = true);
            flj.Where(i => !cellsToHighlight.Contains(i)).ForEach(c => c.AvoidSaveMark = false);
            flj = cellsToHighlight;
            return true;
        }

        /// <summary>
        /// The whole drop is one undo transaction. The target rectangle is recomputed here rather
        /// than reusing the one from the last drag-over.
        /// </summary>
        public void Receive(PostflopDiagramDragInfo dragInfo)
        {
            using (var trans = new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
            {
                var viewModel = GetCellsToInsertPostlopDiagram(dragInfo);
                // Grows the grid only until its counts reach the diagram's width and height.
                // GetCellsToInsertPostlopDiagram shifts the rectangle to start at 0 when the
                // diagram is larger than the grid.
                while (ColumnsCount < viewModel.Width)
                    AddColumn(ColumnsCount - 1);
                while (RowsCount < viewModel.Height)
                    AddRow(RowsCount - 1);
                // Merges the target cells into one, which then receives the diagram content,
                // stretch alignment and zero padding.
                var uvCell = MergeCells(GetCells(viewModel).ToList());
                uvCell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, uvCell, UndoRedoManager, true));
                flj.ForEach(c => c.AvoidSaveMark = false);
                uvCell.SetAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch);
                uvCell.SetPadding(new Thickness());
            }
        }

        /// <summary>
        /// Shifts the drop point left and up so the rectangle ends inside the grid, clamped at 0.
        /// Example: 5 columns, drop at column 4, diagram 3 wide gives 5 - 7 = -2, so the rectangle
        /// starts at column 2. With 2 columns, a drop at 1 and a diagram 3 wide, 4 - 3... 1 + (2 -
        /// 4) = -1, so it starts at 0.
        /// </summary>
        public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
        {
            int topLeftCornerColumn = Math.Max(0, dragInfo.DropColumn + Math.Min(0, (ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns))));
            int topLeftCornerRow = Math.Max(0, dragInfo.DropRow + Math.Min(0, (RowsCount - (dragInfo.DropRow + dragInfo.Rows))));
            return new IntRect(topLeftCornerColumn, topLeftCornerRow, dragInfo.Columns, dragInfo.Rows);
        }

        #endregion IDropReceiver

        /// <summary>
        /// Multiplies the counts by a fixed per-cell base plus the default cell padding on both
        /// sides, without measuring anything.
        /// </summary>
        public static Size GetEstimatedTableSize(int columns, int rows)
        {
            return new Size(columns * (25.0 + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right),
                            rows * (19.0 + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom));
        }

        #region IMultipleFiltersContainer

        /// <summary>
        /// Only cells whose content implements IFilterContainer give an id. Duplicate ids are kept.
        /// </summary>
        public IEnumerable<int> GetFilterIds()
        {
            return Cells.Select(c => c.Content).OfType<IFilterContainer>().Select(c => c.FilterId);
        }

        public IEnumerable<int> GetSelectedFilterIds()
        {
            return SelectedCells.Select(c => c.Content).OfType<IFilterContainer>().Select(c => c.FilterId);
        }

        /// <summary>
        /// Clones the model cells through the helper, then builds a new view model on the same undo
        /// manager under the given parent.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            var cells = massCloneHelper.CloneCells(GetModel().Cells, dialogResult, false);
            return new StatsTableViewModel(cells, UndoRedoManager, parent);
        }

        #endregion IMultipleFiltersContainer

        #region Overlaps

        /// <summary>
        /// Throws on overlap instead of returning false, so callers can place the check right after
        /// an edit. Otherwise it returns true.
        /// </summary>
        public bool CheckOverlay()
        {
            if (HasOverlayedCells())
                throw new InvalidOperationException("Last operation caused overlay of two or more cells");
            return true;
        }

        /// <summary>
        /// Tests each unordered pair once, since the inner index starts after the outer one.
        /// Returns at the first intersection, with quadratic cost in the cell count.
        /// </summary>
        public bool HasOverlayedCells()
        {
            #region Select all possible pairs

            for (int cellIndex = 0; cellIndex < Cells.Count; cellIndex++)
            {
                var currentCell = Cells[cellIndex];
                for (int currentIndex = cellIndex + 1; currentIndex < Cells.Count; currentIndex++)
                {
                    var testedNeighbour = Cells[currentIndex];
                    if (currentCell.Intersects(testedNeighbour.Column, testedNeighbour.Row, testedNeighbour.ColumnSpan, testedNeighbour.RowSpan))
                        return true;
                }
            }

            #endregion Select all possible pairs

            return false;
        }

        #endregion Overlaps
    }
}
