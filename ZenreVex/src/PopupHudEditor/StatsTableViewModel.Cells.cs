/*
 * Holds the table's cell view models and the current selection, and carries out every structural
 * and content edit on them. SetModel builds a view model for each model cell and attaches it.
 * AttachCell and DetachCell wire and unwire each cell's selection and focus events. GetModel
 * writes the cells back in row-major order. Edits that touch several cells (new rows and columns,
 * merging, unmerging, pasting, clearing, fonts, borders, backgrounds, alignment) open an
 * UndoTransaction named for the edit. Copy and paste pass cloned cell models through the shared
 * Buffer, together with the source table and the copied block's top left corner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The table's cells and their editing: rows and columns, merging, copy/cut/paste/clear. Every
    /// change goes through the undo/redo manager.
    /// </summary>
    public partial class StatsTableViewModel : ITemplatedEntityDialogObserver<BorderOptions>, ITemplatedEntityDialogObserver<CellBackground>, ITemplatedEntityDialogObserver<FontOptions>
    {
        /// <summary>
        /// Null until BorderDialog is first read; the property creates and keeps the picker then.
        /// </summary>
        private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> borderDialog;
        private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> backgroundDialog;

        /// <summary>
        /// The border picker (custom or template) for the selected cells. Each picker starts with a
        /// default custom value for the properties panel to edit.
        /// </summary>
        public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> BorderDialog =>
            borderDialog ?? (borderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(this, x => new BorderOptionsViewModel(x)).SetSelectedObject(new BorderOptions()));

        /// <summary>The background picker (custom or template) for the selected cells.</summary>
        public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog =>
            backgroundDialog ?? (backgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>(this, x => new CellBackgroundViewModel(x)).SetSelectedObject(CellBackground.Default.CloneByProto()));

        /// <summary>
        /// Null until FontDialog is first read, like the other picker fields.
        /// </summary>
        private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> fontDialog;

        /// <summary>The font picker (custom or template) for the selected cells' texts and stats.</summary>
        public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog =>
            fontDialog ?? (fontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>(this, x => new FontOptionsViewModel(x)).SetSelectedObject(FontOptions.Default.CloneByProto()));

        /// <summary>
        /// Only cells whose content implements IHasTemplatableFontOptionsViewModel get the font;
        /// OfType skips all others. Each of those cells gets its own CloneByProto copy of the value
        /// rather than one shared instance.
        /// </summary>
        public void OnApplyCustomEntityExecute(FontOptions customValue)
        {
            using (new UndoTransaction(UndoRedoManager, "SetFontToSelectedCells"))
                SelectedCells.Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x => SetFontUndoable(x.FontOptions, customValue.CloneByProto()));
        }

        /// <summary>
        /// Takes a snapshot of the current font, pushes a call to this same method with that
        /// snapshot, then applies the new value. Undoing therefore runs this method again, and it
        /// pushes the font it replaces in turn.
        /// </summary>
        private void SetFontUndoable(FontOptionsViewModel font, FontOptions value)
        {
            // The snapshot must be taken before SetModel; taken after it, undo would restore the
            // new value.
            var buf = font.GetModel(new FontOptions());
            UndoRedoManager.Push<StatsTableViewModel>(x => x.SetFontUndoable(font, buf), this, "SetFont");
            font.SetModel(value);
        }

        /// <summary>
        /// A template is applied as a plain custom value, so the cells get copies of template.Value
        /// and keep no link to the template.
        /// </summary>
        public void OnApplyTemplateExecute(Template<FontOptions> template)
        {
            OnApplyCustomEntityExecute(template.Value);
        }

        /// <summary>
        /// A custom border is passed with a null template; the template overload below passes the
        /// reverse pair.
        /// </summary>
        public void OnApplyCustomEntityExecute(BorderOptions customValue)
        {
            SetBorderToSelectedCells(customValue, null);
        }

        public void OnApplyTemplateExecute(Template<BorderOptions> template)
        {
            SetBorderToSelectedCells(null, template);
        }

        /// <summary>
        /// Every selected cell receives the same customValue instance, with a null template; the
        /// template overload passes the reverse pair.
        /// </summary>
        public void OnApplyCustomEntityExecute(CellBackground customValue)
        {
            using (new UndoTransaction(UndoRedoManager, "SetBackgroundToSelectedCells"))
                SelectedCells.ForEach(x => x.Background.SetValuesUndoable(customValue, null));
        }

        public void OnApplyTemplateExecute(Template<CellBackground> template)
        {
            using (new UndoTransaction(UndoRedoManager, "SetBackgroundToSelectedCells"))
                SelectedCells.ForEach(x => x.Background.SetValuesUndoable(null, template));
        }

        private List<StatsTableCellViewModel> flj = new List<StatsTableCellViewModel>();
        private AlignmentDialogViewModel alignmentDialog;
        private StatsTableCellViewModel focusedCell;
        /// <summary>
        /// Starts true, matching the empty SelectedCells at construction.
        /// </summary>
        private bool isSelectionEmpty = true;
        private double actualWidth;
        private double actualHeight;

        /// <summary>
        /// UndoRedoManager is assigned before SetModel because CreateCell hands it to each cell.
        /// The selection handler is subscribed before SetModel, so the SelectedCells.Clear inside
        /// SetModel already raises it.
        /// </summary>
        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SelectedCells.CollectionChanged += OnSelectedCellsChanged;
            CreateCommands();
            SetModel(model);
        }

        /// <summary>
        /// The given list becomes the new StatsTable's Cells as it is.
        /// </summary>
        public StatsTableViewModel(List<StatsTableCell> cells, UndoRedoManager undoRedoManager, object parent)
            : this(new StatsTable { Cells = cells }, undoRedoManager, parent)
        {
        }

        public UndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// The cells form a flat list; each cell carries its own Column, Row and spans, and no grid
        /// array exists.
        /// </summary>
        public ObservableCollection<StatsTableCellViewModel> Cells { get; } = new ObservableCollection<StatsTableCellViewModel>();

        public ObservableCollection<StatsTableCellViewModel> SelectedCells { get; } = new ObservableCollection<StatsTableCellViewModel>();

        /// <summary>
        /// One past the rightmost covered column: a cell at column 2 with ColumnSpan 2 gives 4. An
        /// empty table gives 0. Each read scans every cell.
        /// </summary>
        public int ColumnsCount => Cells.Count == 0 ? 0 : Cells.Max(x => x.Column + x.ColumnSpan);

        /// <summary>
        /// One past the lowest covered row, computed the same way as ColumnsCount.
        /// </summary>
        public int RowsCount => Cells.Count == 0 ? 0 : Cells.Max(x => x.Row + x.RowSpan);

        public StatsTableCellViewModel FocusedCell
        {
            get { return focusedCell; }
            set
            {
                focusedCell = value;
                RaisePropertyChanged();
            }
        }

        public AlignmentDialogViewModel AlignmentDialog
        {
            get { return alignmentDialog; }
            set
            {
                alignmentDialog = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSelectionEmpty
        {
            get { return isSelectionEmpty; }
            set
            {
                isSelectionEmpty = value;
                RaisePropertyChanged();
            }
        }

        public double ActualWidth
        {
            get { return actualWidth; }
            set
            {
                actualWidth = value;
                RaisePropertyChanged();
            }
        }

        public double ActualHeight
        {
            get { return actualHeight; }
            set
            {
                actualHeight = value;
                RaisePropertyChanged();
            }
        }

        public ICommand CopyCommand { get; private set; }

        public ICommand CutCommand { get; private set; }

        public ICommand PasteCommand { get; private set; }

        public ICommand ClearCommand { get; private set; }

        public ICommand MergeCommand { get; private set; }

        /// <summary>
        /// Replaces all cells and pushes no undo step. The loop runs over a ToList copy because
        /// DetachCell removes each cell from Cells.
        /// </summary>
        public override void SetModel(StatsTable model)
        {
            Cells.ToList().ForEach(DetachCell);
            SelectedCells.Clear();
            model.Cells.ForEach(x => AttachCell(CreateCell(x)));
        }

        public override StatsTable GetModel(StatsTable model)
        {
            // Saves in row-then-column order, so cells appended later, for example by AddColumn,
            // are saved in grid order and not in insertion order.
            model.Cells = Cells.OrderBy(x => x.Row).ThenBy(x => x.Column).Select(x => x.GetModel()).ToList();
            return model;
        }

        /// <summary>
        /// The new cell is not yet in the table; AttachCell or AddCell must follow.
        /// </summary>
        private StatsTableCellViewModel CreateCell(StatsTableCell model)
        {
            return new StatsTableCellViewModel(model, this, UndoRedoManager);
        }

        private void AttachCell(StatsTableCellViewModel cell)
        {
            cell.ParentTable = this;
            cell.Parent = this;
            cell.Selected += OnCellSelectionChanged;
            cell.Unselected += OnCellSelectionChanged;
            cell.GotFocus += OnCellFocused;
            cell.LostFocus += OnCellUnfocused;
            Cells.Add(cell);
        }

        /// <summary>
        /// Unsubscribes every handler so a removed cell no longer affects selection or focus. It
        /// also drops the cell from the selection and from FocusedCell. No undo step is recorded
        /// here.
        /// </summary>
        private void DetachCell(StatsTableCellViewModel cell)
        {
            cell.Selected -= OnCellSelectionChanged;
            cell.Unselected -= OnCellSelectionChanged;
            cell.GotFocus -= OnCellFocused;
            cell.LostFocus -= OnCellUnfocused;
            SelectedCells.Remove(cell);
            if (FocusedCell == cell)
                FocusedCell = null;
            Cells.Remove(cell);
        }

        /// <summary>Adds the cell undoably.</summary>
        public void AddCell(StatsTableCellViewModel cell)
        {
            // The inverse is pushed before the cell is attached. Because RemoveCell pushes AddCell
            // back, undo and redo keep reusing the same cell instance.
            UndoRedoManager.Push<StatsTableViewModel>(x => x.RemoveCell(cell), this, "AddCell");
            AttachCell(cell);
        }

        /// <summary>Removes the cell undoably.</summary>
        public void RemoveCell(StatsTableCellViewModel cell)
        {
            UndoRedoManager.Push<StatsTableViewModel>(x => x.AddCell(cell), this, "RemoveCell");
            // The cell is deselected before DetachCell runs, while the table's handlers are still
            // attached to it.
            cell.IsSelected = false;
            DetachCell(cell);
        }

        /// <summary>The cells lying (with their top left corner) in the area, in rows then columns.</summary>
        public IEnumerable<StatsTableCellViewModel> GetCells(IntRect area)
        {
            // The area's bounds are inclusive: X=1, Y=0, Width=2, Height=3 checks columns 1 to 2
            // and rows 0 to 2.
            return Cells.Where(x => x.IsInRectangle(area.X, area.Y, area.X + area.Width - 1, area.Y + area.Height - 1))
                .OrderBy(x => x.Row).ThenBy(x => x.Column);
        }

        public StatsTableCellViewModel GetCell(int column, int row)
        {
            // Returns the first cell for which Intersects holds at the point, or null if there is
            // none. AddColumn, AddRow, UnmergeCell and Paste read null as an empty place.
            return Cells.FirstOrDefault(x => x.Intersects(column, row));
        }

        /// <summary>
        /// Inserts an empty column right after the given one (-1 for a first column): the cells to
        /// its right move one column on, a cell spanning the place grows.
        /// </summary>
        public void AddColumn(int afterColumn)
        {
            // Example: afterColumn=1 gives newColumn=2. A cell at column 3 moves to column 4. A
            // cell at column 1 with span 2 (covering 1 and 2) grows to span 3. A cell at column 0
            // with span 1 stays as it is. The gap is then filled at column 2 in every row that the
            // grown cell does not already cover.
            using (new UndoTransaction(UndoRedoManager, "AddColumn"))
            {
                int newColumn = afterColumn + 1;
                // Even an empty table gets one row, so the new column receives at least the cell
                // at row 0.
                int rows = Math.Max(RowsCount, 1);
                foreach (var cell in Cells.ToList())
                {
                    // The shift test comes first, so a cell starting exactly at newColumn moves
                    // instead of growing.
                    if (cell.Column >= newColumn)
                        cell.SetColumn(cell.Column + 1);
                    else if (cell.Column + cell.ColumnSpan > newColumn)
                        cell.IncrementColumnSpan(1);
                }
                // Gap filling runs after all shifts, so GetCell sees the final layout. Each new
                // cell gets its own clone of the default padding.
                for (int row = 0; row < rows; row++)
                    if (GetCell(newColumn, row) == null)
                        AddCell(CreateCell(new StatsTableCell { Column = newColumn, Row = row, Padding = StatsTableCell.Default.Padding.CloneByProto() }));
            }
        }

        /// <summary>Inserts an empty row right after the given one (-1 for a first row).</summary>
        public void AddRow(int afterRow)
        {
            // Mirrors AddColumn with rows and columns swapped: cells at or below newRow move down,
            // cells spanning across it grow, and gaps in the new row get default cells.
            using (new UndoTransaction(UndoRedoManager, "AddRow"))
            {
                int newRow = afterRow + 1;
                int columns = Math.Max(ColumnsCount, 1);
                foreach (var cell in Cells.ToList())
                {
                    if (cell.Row >= newRow)
                        cell.SetRow(cell.Row + 1);
                    else if (cell.Row + cell.RowSpan > newRow)
                        cell.IncrementRowSpan(1);
                }
                for (int column = 0; column < columns; column++)
                    if (GetCell(column, newRow) == null)
                        AddCell(CreateCell(new StatsTableCell { Column = column, Row = newRow, Padding = StatsTableCell.Default.Padding.CloneByProto() }));
            }
        }

        /// <summary>
        /// Merges cells that make a rectangle into its top left cell, which then spans the
        /// rectangle and keeps its content; the other cells are removed. Returns the merged cell.
        /// </summary>
        public StatsTableCellViewModel MergeCells(IList<StatsTableCellViewModel> cells)
        {
            // The list must hold at least one cell, since First has nothing to return otherwise.
            // This method does not check that the cells form a rectangle; MergeCommand only allows
            // the merge when IsCellsMakeRectangle holds.
            var topLeft = cells.OrderBy(x => x.Row).ThenBy(x => x.Column).First();
            if (cells.Count <= 1)
                return topLeft;

            // Spans count toward the far edge: cells at (0,0) span 1 and (1,0) span 2 give
            // maxColumn 2, so topLeft gets ColumnSpan 3.
            int maxColumn = cells.Max(x => x.Column + x.ColumnSpan - 1);
            int maxRow = cells.Max(x => x.Row + x.RowSpan - 1);
            using (new UndoTransaction(UndoRedoManager, "MergeCells"))
            {
                // The other cells are removed before topLeft grows, so they no longer lie under
                // its new spans.
                foreach (var cell in cells.Where(x => x != topLeft).ToList())
                    RemoveCell(cell);
                topLeft.SetColumnSpan(maxColumn - topLeft.Column + 1);
                topLeft.SetRownSpan(maxRow - topLeft.Row + 1);
            }
            CheckOverlay();
            return topLeft;
        }

        /// <summary>Splits a merged cell back into single cells; the content stays in the first.</summary>
        public void UnmergeCell(StatsTableCellViewModel cell)
        {
            // Example: a 2×2 cell at column 1, row 1 keeps its place. New empty cells fill (2,1),
            // (1,2) and (2,2).
            using (new UndoTransaction(UndoRedoManager, "UnmergeCell"))
            {
                // The spans must be read before they are reset, because the loops below need the
                // old extent.
                int columnSpan = cell.ColumnSpan, rowSpan = cell.RowSpan;
                // The spans are reset first so GetCell stops finding this cell at the freed
                // positions and the loop fills them.
                cell.SetColumnSpan(1);
                cell.SetRownSpan(1);
                for (int row = cell.Row; row < cell.Row + rowSpan; row++)
                    for (int column = cell.Column; column < cell.Column + columnSpan; column++)
                        if (GetCell(column, row) == null)
                            AddCell(CreateCell(new StatsTableCell { Column = column, Row = row, Padding = StatsTableCell.Default.Padding.CloneByProto() }));
            }
        }

        public void UnhighlightAllCells()
        {
            // Sets the flag directly, so no undo step is recorded.
            Cells.ForEach(x => x.IsHighLighted = false);
        }

        /// <summary>
        /// Reads the dialog's horizontal and vertical alignment for each selected cell and applies
        /// both as one undo step.
        /// </summary>
        private void OnAlignmentChanged(object sender, EventArgs e)
        {
            using (new UndoTransaction(UndoRedoManager, "SetAlignmentToSelectedCells"))
                SelectedCells.ForEach(x => x.SetAlignment(AlignmentDialog.GetHorizontalAlignment(), AlignmentDialog.GetVerticalAlignment()));
        }

        private void UpdateDisplayOptionsMarkerOnSelection()
        {
            // The marker shows on one cell at most: the single selected cell, and only when its
            // display options differ from the defaults.
            foreach (var cell in Cells)
                cell.IsDisplayOptionsMarkerShown = SelectedCells.Count == 1 && SelectedCells[0] == cell && !cell.DisplayOptions.GetModel().IsDefault();
        }

        private void CreateCommands()
        {
            // Merge is allowed only for a selection that forms a rectangle. Paste needs both a
            // CopyStatsTableCellsData in the Buffer and a selection.
            MergeCommand = new RelayCommand(() => MergeCells(SelectedCells.ToList()), () => IsCellsMakeRectangle(SelectedCells.ToList()));
            CopyCommand = new RelayCommand(() => Copy(false), () => SelectedCells.Count > 0);
            CutCommand = new RelayCommand(() => Copy(true), () => SelectedCells.Count > 0);
            PasteCommand = new RelayCommand(Paste, () => Buffer.GetData<CopyStatsTableCellsData>() != null && SelectedCells.Count > 0);
            ClearCommand = new RelayCommand(ClearSelectedCells, () => SelectedCells.Count > 0);
        }

        private void Copy(bool toCut)
        {
            // Example: with cells selected at (2,1), (3,1) and (2,2), the block's origin is column
            // 2, row 1. A cut clears nothing yet; the source is cleared when the cut is pasted.
            var cells = SelectedCells.OrderBy(x => x.Row).ThenBy(x => x.Column).ToList();
            // The models are cloned, so later edits to the source cells do not change what is
            // pasted.
            Buffer.SetData(new CopyStatsTableCellsData(cells.Select(x => x.GetModel().CloneByProto()).ToList(), toCut, this,
                cells.Min(x => x.Column), cells.Min(x => x.Row)));
        }

        /// <summary>
        /// Pastes the copied cells with their top left at the top left selected cell, each onto the
        /// cell at its place (cells falling outside the table are dropped). Cut cells are cleared in
        /// their table.
        /// </summary>
        private void Paste()
        {
            // Example: with a copied origin of (2,1) and the target's top left at (0,3), a copied
            // cell at (3,2) lands on (1,4).
            var data = Buffer.GetData<CopyStatsTableCellsData>();
            var target = SelectedCells.OrderBy(x => x.Row).ThenBy(x => x.Column).First();
            using (new UndoTransaction(UndoRedoManager, "Paste"))
            {
                // The cut sources are cleared before the paste, in the same transaction. When the
                // target overlaps the source in one table, the pasted content therefore survives
                // and is not wiped afterwards.
                if (data.ToCut)
                {
                    foreach (var copied in data.Cells)
                        data.ParentTable.GetCell(copied.Column, copied.Row)?.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, null, false));
                }
                foreach (var copied in data.Cells)
                {
                    var cell = GetCell(copied.Column - data.InitialColumnInParentTable + target.Column, copied.Row - data.InitialRowInParentTable + target.Row);
                    if (cell == null)
                        continue;
                    // A fresh clone takes its position and spans from the target cell, so pasting
                    // keeps the table's layout and takes only the copied cell's content and
                    // formatting.
                    var model = copied.CloneByProto();
                    model.Column = cell.Column;
                    model.Row = cell.Row;
                    model.ColumnSpan = cell.ColumnSpan;
                    model.RowSpan = cell.RowSpan;
                    cell.SetModelUndoable(model);
                }
            }
            // After a cut is pasted the Buffer is emptied, so a cut can be pasted only once. A
            // copy stays in the Buffer and can be pasted again.
            if (data.ToCut)
                Buffer.SetData(null);
        }

        private void ClearSelectedCells()
        {
            // Every selected cell gets new, empty text content, and the edits form one undo step.
            using (new UndoTransaction(UndoRedoManager, "Clear"))
                SelectedCells.ToList().ForEach(x => x.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, x, false)));
        }
    }
}
