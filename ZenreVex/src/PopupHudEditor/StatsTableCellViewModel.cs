/*
 * Wraps one stats-table cell model as a bindable view model: SetModel copies position, spans,
 * padding, border, background and content into properties, and GetModel writes them back and trims
 * default display options. Most Set*, Increment*, ApplyStyle and Receive methods push an undo
 * operation capturing the old value before changing a property, so each replay records the value
 * it replaces. Minimum size follows from spans and padding, while actual size and resize bounds
 * come from the parent table. Focus, selection and display-option handlers share the marker flag,
 * and drag handlers highlight one cell at a time through the parent table before a Receive call
 * replaces the content or the whole model.
 */
namespace ZenreVex.PopupHudEditor
{
  using System;
  using System.Windows;
  using global::Common;
  using ZenreVex.Common;
  using ZenreVex.Common.UndoRedo.Zenmenia;
  using ZenreVex.Model;

  using GlobalModel = ZenreVex.Model;

  /// <summary>
  /// Implements the editor's focus, selection, drag-source and drop-receiver contracts, so one cell
  /// can receive filters, badges, expression stats or another cell.
  /// </summary>
  public class StatsTableCellViewModel : ViewModelBase<GlobalModel.StatsTableCell>, IFocusable<StatsTableCellViewModel>, IDropReceiver<GlobalModel.Filter>,
                                         IDropReceiver<GlobalModel.Badge>, IDropReceiver<GlobalModel.ExpressionStat>, IHasDisplayOptionsViewModel, ISelectable<StatsTableCellViewModel>, IDragSource,
                                         IDropReceiver<StatsTableCellViewModel>, IHasIsDisplayOptionsHidden
  {
    /// <summary>
    /// Shared with child view models; it must be set before SetModel runs, because SetModel passes
    /// it to the background, border and content view models it builds.
    /// </summary>
    [CompareIgnore]
    public UndoRedoManager UndoRedoManager;

    private int column;
    private int row;
    private int columnSpan;
    private int rowSpan;
    private bool isFocused;
    private bool isSelected;
    private bool hasKeyboardFocus;
    private ViewModelBase content;
    private double minWidth;
    private double minHeight;
    private StatsTableViewModel parentTable;
    private Thickness padding;
    private Thickness selectionBorderThickness;
    /// <summary>
    /// Null until the AlignmentDialog getter builds it from the model. GetModel and GetStyle read
    /// this field directly, so a dialog never opened leaves the model's alignment as it was.
    /// </summary>
    private AlignmentDialogViewModel alignmentDialog;
    /// <summary>
    /// Null until the DisplayOptions getter builds it; SetModel clears it so the next read rebuilds
    /// it from the new model.
    /// </summary>
    private DisplayOptionsViewModel displayOptions;
    private bool isDisplayOptionsHidden;
    private bool isDisplayOptionsMarkerShown;

    private double actualWidth;
    private double actualHeight;

    private bool isHighLighted;

    public event Action<StatsTableCellViewModel> GotFocus;
    public event Action<StatsTableCellViewModel> LostFocus;
    public event Action<StatsTableCellViewModel> Unselected;
    public event Action<StatsTableCellViewModel> Selected;
    public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
    public event Action<StatsTableCellViewModel> IsHighLightedChanged;
    /// <summary>
    /// Minimum content size per spanned column (width) and per spanned row (height), before padding
    /// is added.
    /// </summary>
    public const double MinContentWidth = 25;
    public const double MinContentHeight = 19;

    private TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;
    public bool IsHightlightedUntilMouseLeave;
    private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;
    private Thickness borderThickness;

    public StatsTableCellViewModel(GlobalModel.StatsTableCell model, StatsTableViewModel parentTable, UndoRedoManager undoRedoManager)
      : base(model, false, parentTable)
    {
      // Assigned before SetModel, which reads UndoRedoManager for the child view models it
      // creates.
      this.UndoRedoManager = undoRedoManager;
      this.ParentTable = parentTable;
      this.SetModel(model);
    }

    /// <summary>
    /// The old column is captured before the push; replaying the operation calls SetColumn again,
    /// which pushes the value it is about to replace.
    /// </summary>
    public void SetColumn(int column)
    {
      var buf = this.column;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetColumn(buf)), this, "Cell.SetColumn");
      this.Column = column;
    }

    public void SetRow(int row)
    {
      var buf = this.row;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetRow(buf)), this, "Cell.SetRow");
      this.Row = row;
    }

    public override void SetModel(GlobalModel.StatsTableCell model)
    {
      // Model is assigned first because the lazy AlignmentDialog and DisplayOptions getters read
      // this.Model.
      Model = model;
      Column = model.Column;
      Row = model.Row;
      // Each span setter recomputes its minimum size. Padding is assigned later and recomputes
      // both, so after SetModel MinWidth and MinHeight include the final padding.
      ColumnSpan = model.ColumnSpan;
      RowSpan = model.RowSpan;
      // A model without background, border or content gets a default one here, so Background,
      // Border and Content are not null after SetModel.
      Background = new TemplatableViewModel<GlobalModel.CellBackground, GlobalModel.CellBackgroundViewModel>(model.Background ?? new Templatable<CellBackground>(GlobalModel.CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager);
      Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(model.Border ?? new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager);
      BorderThickness = model.BorderThickness.ToThickness();
      Padding = model.Padding.ToThickness();
      Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
      IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
      // Clearing both lazy view models makes their getters rebuild them from the new Model on next
      // access, dropping any state from the previous model.
      AlignmentDialog = null;
      DisplayOptions = null;
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public override GlobalModel.StatsTableCell GetModel(GlobalModel.StatsTableCell model)
    {
      // Writes into the caller's model instance and returns the same instance.
      model.Column = this.Column;
      model.Row = this.Row;
      model.RowSpan = this.RowSpan;
      model.ColumnSpan = this.ColumnSpan;
      model.Background = this.Background.GetModelOrNull();
      model.Border = this.Border.GetModelOrNull();
      model.BorderThickness = this.BorderThickness.ToSerializableThickness();
      model.Padding = this.Padding.ToSerializableThickness();
      model.Content = this.Content.GetModelBase() as ProtoObject;
      model.IsDisplayOptionsHidden = this.IsDisplayOptionsHidden;

      // Alignment is copied only when the dialog exists; otherwise the passed model keeps whatever
      // alignment it already holds.
      if (this.alignmentDialog != null)
      {
        model.VerticalAlignment = this.alignmentDialog.GetVerticalAlignment();
        model.HorizontalAlignment = this.alignmentDialog.GetHorizontalAlignment();
      }

      // Falls back to the stored model's display options when they were never opened for editing.
      model.DisplayOptions = this.displayOptions?.GetModel() ?? this.Model.DisplayOptions;
      // When the opportunities range is not zero-to-infinity, was not set by hand, and the content
      // holds a filter, the opportunities filter id follows the content's filter id.
      if (model.DisplayOptions != null &&
          !model.DisplayOptions.Opportunities.IsZeroToInf &&
          !model.DisplayOptions.IsOpportunityFilterIdSetManually &&
          model.Content is IFilterContainer)
      {
        model.DisplayOptions.OpportuniesFilterId = ((IFilterContainer)model.Content).FilterId;
      }

      // Display options are dropped from the saved model when they are default, or when the
      // content reports itself as default.
      if ((model.DisplayOptions?.IsDefault() ?? false) || ((model.Content as IHasIsDefault)?.IsDefault() ?? false))
      {
        model.DisplayOptions = null;
      }

      return model;
    }

    public int Column
    {
      get => this.column;
      set
      {
        this.column = value;
        this.RaisePropertyChanged(nameof(this.Column));
      }
    }

    public int Row
    {
      get => this.row;

      set
      {
        this.row = value;
        this.RaisePropertyChanged(nameof(this.Row));
      }
    }

    /// <summary>
    /// Changing the span recomputes MinWidth before notifying; for example span 2 with padding 3
    /// left and 3 right gives 25 * 2 + 3 + 3 = 56.
    /// </summary>
    public int ColumnSpan
    {
      get => this.columnSpan;
      set
      {
        this.columnSpan = value;
        this.UpdateMinWidth();

        this.RaisePropertyChanged(nameof(this.ColumnSpan));
      }
    }

    public int RowSpan
    {
      get => this.rowSpan;
      set
      {
        this.rowSpan = value;
        this.UpdateMinHeight();

        this.RaisePropertyChanged(nameof(this.RowSpan));
      }
    }

    /// <summary>
    /// Setting the same value returns early, so the events and border changes run only on a real
    /// change.
    /// </summary>
    public bool IsFocused
    {
      get => this.isFocused;
      set
      {
        if (this.isFocused == value)
        {
          return;
        }

        this.isFocused = value;
        this.RaisePropertyChanged(nameof(this.IsFocused));

        if (value)
        {
          // Reading DisplayOptions here builds the display options view model if it does not exist
          // yet.
          this.GotFocus?.Invoke(this);
          this.SelectionBorderThickness = new Thickness(1);
          if (!this.DisplayOptions.GetModel().IsDefault())
          {
            this.IsDisplayOptionsMarkerShown = true;
          }
        }
        else
        {
          // Losing focus also drops keyboard focus and hides the display options marker and the
          // selection border.
          this.HasKeyboardFocus = false;
          this.LostFocus?.Invoke(this);
          this.IsDisplayOptionsMarkerShown = false;
          this.SelectionBorderThickness = new Thickness(0);
        }
      }
    }

    public bool IsSelected
    {
      get => this.isSelected;
      set
      {
        // Events and the editor notification fire only on a change, but the marker check and
        // PropertyChanged below run on every assignment.
        if (!(this.isSelected == value))
        {
          this.isSelected = value;
          if (value)
          {
            this.Selected?.Invoke(this);
            // Tells the nearest EditorViewModel ancestor that this cell is now the selected item
            // in its working area.
            var parentWorkingArea = ViewModelTreeHelper.FindParent<EditorViewModel>(this);
            parentWorkingArea?.OnItemInWorkingAreaSelected(this);
          }
          else
          {
            this.Unselected?.Invoke(this);
          }
        }

        // The marker stays hidden unless the cell is still selected or focused.
        if (this.IsSelected == false && this.IsFocused == false)
        {
          this.IsDisplayOptionsMarkerShown = false;
        }

        this.RaisePropertyChanged(nameof(this.IsSelected));
      }
    }

    public bool HasKeyboardFocus
    {
      get => this.hasKeyboardFocus;

      set
      {
        if (this.hasKeyboardFocus != value)
        {
          this.hasKeyboardFocus = value;
          this.RaisePropertyChanged(nameof(this.HasKeyboardFocus));
        }
      }
    }

    public void Select()
    {
      this.IsSelected = true;
    }

    public ViewModelBase Content
    {
      get => this.content;
      set
      {
        // Assigning content re-parents it to this cell, so parent lookups from the content reach
        // the cell; a null value is stored without re-parenting.
        this.content = value;
        if (value != null)
        {
          value.Parent = this;
        }

        this.RaisePropertyChanged(nameof(this.Content));
      }
    }

    public double MinWidth
    {
      get => this.minWidth;

      set
      {
        this.minWidth = value;
        this.RaisePropertyChanged(nameof(this.MinWidth));
      }
    }

    public double MinHeight
    {
      get => this.minHeight;
      set
      {
        this.minHeight = value;
        this.RaisePropertyChanged(nameof(this.MinHeight));
      }
    }

    public StatsTableViewModel ParentTable
    {
      get => this.parentTable;
      set
      {
        this.parentTable = value;
        this.RaisePropertyChanged(nameof(this.ParentTable));
      }
    }

    /// <summary>
    /// Padding affects both minimum sizes, so both are recomputed before notifying.
    /// </summary>
    public Thickness Padding
    {
      get => this.padding;
      set
      {
        this.padding = value;
        this.UpdateMinWidth();
        this.UpdateMinHeight();

        this.RaisePropertyChanged(nameof(this.Padding));
      }
    }

    public Thickness SelectionBorderThickness
    {
      get => this.selectionBorderThickness;
      set
      {
        this.selectionBorderThickness = value;
        this.RaisePropertyChanged(nameof(this.SelectionBorderThickness));
      }
    }

    /// <summary>
    /// Built on first read from the model's alignment. Its preview event pushes an undo entry for
    /// the dialog's current selection, and its change event forwards the chosen alignment to the
    /// content through SetAlignment.
    /// </summary>
    public AlignmentDialogViewModel AlignmentDialog
    {
      get
      {
        if (this.alignmentDialog == null)
        {
          this.alignmentDialog = new AlignmentDialogViewModel(this.Model.VerticalAlignment, this.Model.HorizontalAlignment);
          this.alignmentDialog.PreviewAlignmentChanged += (sender, args) => this.SetAlignment();
          this.alignmentDialog.AlignmentChanged += (sender, args) => this.SetAlignment(this.alignmentDialog.GetHorizontalAlignment(), this.alignmentDialog.GetVerticalAlignment());
        }

        return this.alignmentDialog;
      }

      set
      {
        this.alignmentDialog = value;
        this.RaisePropertyChanged(nameof(this.AlignmentDialog));
      }
    }

    /// <summary>
    /// Built on first read from the model's display options, or from fresh defaults when the model
    /// has none; change and model-update events feed the marker and DisplayOptionsChanged.
    /// </summary>
    public DisplayOptionsViewModel DisplayOptions
    {
      get
      {
        if (this.displayOptions == null)
        {
          this.displayOptions = new DisplayOptionsViewModel(this.Model.DisplayOptions ?? new GlobalModel.DisplayOptions());
          this.displayOptions.Changed += this.DisplayOptions_Changed;
          this.displayOptions.ModelUpdated += this.DisplayOptions_ModelUpdated;
          this.displayOptions.Changed += this.DisplayOptions_Changed1;
        }

        return this.displayOptions;
      }

      set
      {
        this.displayOptions = value;
        this.RaisePropertyChanged(nameof(this.DisplayOptions));
      }
    }

    public bool IsDisplayOptionsHidden
    {
      get => this.isDisplayOptionsHidden;
      set
      {
        this.isDisplayOptionsHidden = value;
        this.RaisePropertyChanged(nameof(this.IsDisplayOptionsHidden));
      }
    }

    public bool IsDisplayOptionsMarkerShown
    {
      get => this.isDisplayOptionsMarkerShown;
      set
      {
        this.isDisplayOptionsMarkerShown = value;
        this.RaisePropertyChanged(nameof(this.IsDisplayOptionsMarkerShown));
      }
    }

    [UndoRedoTestIgnore]
    public double ActualWidth
    {
      get => this.actualWidth;
      set
      {
        this.actualWidth = value;
        this.RaisePropertyChanged(nameof(this.ActualWidth));
      }
    }

    [UndoRedoTestIgnore]
    public double ActualHeight
    {
      get => this.actualHeight;
      set
      {
        this.actualHeight = value;
        this.RaisePropertyChanged(nameof(this.ActualHeight));
      }
    }

    /// <summary>Set on the cells a dragged postflop diagram would cover.</summary>
    public bool AvoidSaveMark
    {
      get => this.avoidSaveMark;
      set
      {
        this.avoidSaveMark = value;
        this.RaisePropertyChanged(nameof(this.AvoidSaveMark));
      }
    }

    private bool avoidSaveMark;

    /// <summary>
    /// The event fires only on a real change; UnhighlightAllCells on the parent table relies on
    /// this to clear the previous drop target.
    /// </summary>
    public bool IsHighLighted
    {
      get => this.isHighLighted;
      set
      {
        if (this.isHighLighted != value)
        {
          this.isHighLighted = value;
          this.RaisePropertyChanged(nameof(this.IsHighLighted));
          this.IsHighLightedChanged?.Invoke(this);
        }
      }
    }

    public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
    {
      get => this.background;

      set
      {
        this.background = value;
        this.RaisePropertyChanged(nameof(this.Background));
      }
    }

    public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
    {
      get => this.border;

      set
      {
        this.border = value;
        this.RaisePropertyChanged(nameof(this.Border));
      }
    }

    public Thickness BorderThickness
    {
      get => this.borderThickness;
      set
      {
        this.borderThickness = value;
        this.RaisePropertyChanged(nameof(this.BorderThickness));
      }
    }

    private void UpdateMinWidth()
    {
      // Width is the per-column minimum times the span plus horizontal padding; span 1 with no
      // padding gives 25.
      this.MinWidth = MinContentWidth * this.ColumnSpan + this.padding.Left + this.padding.Right;
    }

    private void UpdateMinHeight()
    {
      // Height is the per-row minimum times the span plus vertical padding; span 3 with padding 2
      // top and 2 bottom gives 19 * 3 + 4 = 61.
      this.MinHeight = MinContentHeight * this.RowSpan + this.padding.Top + this.padding.Bottom;
    }

    /// <summary>
    /// Records the dialog's current selection so undo can restore it on the dialog; reading
    /// AlignmentDialog creates it if needed.
    /// </summary>
    private void SetAlignment()
    {
      var verticalAlignBuf = this.AlignmentDialog.SelectedVerticalAlignment;
      var horizontalAlignBuf = this.AlignmentDialog.SelectedHorizontalAlignment;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.AlignmentDialog.SetAlignment(verticalAlignBuf, horizontalAlignBuf)), this, "");
    }

    public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
    {
      // For a single grid position the check is inclusive on both ends: a cell at column 2 with
      // span 3 covers columns 2 to 4, so column 4 intersects and column 5 does not because 5 > 2 +
      // 3 - 1.
      if (columnSpan == 1 && rowSpan == 1)
      {
        if (this.Column > column)
        {
          return false;
        }

        if (column > this.Column + this.ColumnSpan - 1)
        {
          return false;
        }

        if (this.Row > row)
        {
          return false;
        }

        if (row > this.Row + this.RowSpan - 1)
        {
          return false;
        }

        return true;
      }

      // Larger areas are compared as Rects in grid units through OverlayedBy, with the requested
      // area and this cell's span as the two rectangles.
      return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(this.Column, this.Row, this.ColumnSpan, this.RowSpan));
    }

    /// <summary>
    /// The undo entry increments by -delta, so undoing +2 applies -2. The span is not clamped here.
    /// </summary>
    public void IncrementColumnSpan(int delta)
    {
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementColumnSpan(-delta)), this, "");
      this.ColumnSpan += delta;
    }

    public void IncrementRowSpan(int delta)
    {
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementRowSpan(-delta)), this, "");
      this.RowSpan += delta;
    }

    /// <summary>
    /// Only the cell's top-left position is tested, inclusive on all four bounds; spans are
    /// ignored, so a cell at 1,1 spanning three columns is inside the rectangle 0,0 to 1,1.
    /// </summary>
    public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
    {
      if (this.Column > maxColumn)
      {
        return false;
      }

      if (minColumn > this.Column)
      {
        return false;
      }

      if (this.Row > maxRow)
      {
        return false;
      }

      if (minRow > this.Row)
      {
        return false;
      }

      return true;
    }

    public void SetColumnSpan(int columnSpan)
    {
      var buf = this.columnSpan;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => this.SetColumnSpan(buf)), this, "");
      this.ColumnSpan = columnSpan;
    }

    public void SetRownSpan(int rowSpan)
    {
      var buf = this.rowSpan;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetRownSpan(buf)), this, "");
      this.RowSpan = rowSpan;
    }

    public bool IsEmpty()
    {
      // A cell counts as empty with no content or with text content that is null, empty or
      // whitespace; other content types are never empty.
      return this.Content == null || (this.Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((this.Content as TextCellContentViewModel).Text));
    }

    /// <summary>
    /// Font options and background are cloned so the returned style does not share objects with
    /// this cell. Alignment comes from the dialog if it exists, else from the stored model.
    /// </summary>
    public CellStyle GetStyle()
    {
      var style = new CellStyle();
      if (this.Content is IHasTemplatableFontOptionsViewModel)
      {
        style.FontOptions = ((this.Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel()).CloneByProto();
      }

      style.VerticalAlignment = this.alignmentDialog?.GetVerticalAlignment() ?? this.Model.VerticalAlignment;
      style.HorizontalAlignment = this.alignmentDialog?.GetHorizontalAlignment() ?? this.Model.HorizontalAlignment;
      style.Background = this.Background.GetModel().CloneByProto();

      return style;
    }

    /// <summary>
    /// Reports whether the content carries font options or alignment.
    /// </summary>
    public bool HasStyle()
    {
      return this.Content is IHasFontOptionsViewModel || this.Content is IHasAlignment;
    }

    public void ApplyStyle(CellStyle style)
    {
      // The current style is captured first so undo reapplies it through this same method.
      var styleBuf = this.GetStyle();
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.ApplyStyle(styleBuf)), this, "");
      // Font options are applied only when the style has them and the content accepts templatable
      // font options; alignment and background are always applied.
      if (style.FontOptions != null && this.Content is IHasTemplatableFontOptionsViewModel)
      {
        this.Content.Cast<IHasTemplatableFontOptionsViewModel>().FontOptions.SetModel(style.FontOptions);
      }

      this.AlignmentDialog.SetAlignment(style.VerticalAlignment, style.HorizontalAlignment);
      this.Background.SetModel(style.Background);
    }

    public void SetTextContent(string text)
    {
      this.SetContent(new TextCellContentViewModel(new TextCellContent(text), this.UndoRedoManager, this, true));
    }

    /// <summary>
    /// The previous content, which may be null, is captured so undo restores it through this same
    /// method.
    /// </summary>
    public void SetContent(ViewModelBase content)
    {
      var contentBuf = this.Content;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetContent(contentBuf)), this, "");
      this.Content = content;
      content.Parent = this;
    }

    /// <summary>
    /// Content without alignment makes this a no-op with no undo entry; otherwise the content's old
    /// alignment is pushed before the new one is set.
    /// </summary>
    public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
    {
      if (!(this.Content is IHasAlignment))
      {
        return;
      }

      var content = this.Content.Cast<IHasAlignment>();
      var horizontalBuf = content.HorizontalAlignment;
      var verticalBuf = content.VerticalAlignment;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetAlignment(horizontalBuf, verticalBuf)), this, "Cell.SetAlignment");
      content.HorizontalAlignment = horizontal;
      content.VerticalAlignment = vertical;
    }

    public void SetActualSizeToDefault()
    {
      // Actual size never drops below the cell's minimum, and otherwise matches the summed size of
      // the table columns and rows it spans.
      this.ActualWidth = Math.Max(this.MinWidth, this.ParentTable.GetColumnsActualWidth(this.Column, this.ColumnSpan));
      this.ActualHeight = Math.Max(this.MinHeight, this.ParentTable.GetRowsActualHeight(this.Row, this.RowSpan));
    }

    public Rect GetMinResizingContainerBounds()
    {
      // Bounds are in the cell's own coordinates: X and Y point back to the table origin, and the
      // size is the width of the cell's first column and height of its first row.
      var cellBounds = this.ParentTable.GetCellBounds(this);

      // Left and Top are negated intentionally
      return new Rect(-cellBounds.X, -cellBounds.Y, this.ParentTable.GetColumnActualWidth(this.Column), this.ParentTable.GetRowActualHeight(this.Row));
    }

    public Rect GetMaxResizingContainerBounds()
    {
      // X and Y are the cell size minus its last spanned column or row, and width and height run
      // from the cell's position to the table's right and bottom edges. For a cell at X 40, width
      // 100, last column 40 wide, in a 300 wide table, X is 60 and width is 260.
      var cellBounds = this.ParentTable.GetCellBounds(this);

      return new Rect(cellBounds.Width - this.ParentTable.GetColumnActualWidth(this.Column + this.ColumnSpan - 1),
        cellBounds.Height - this.ParentTable.GetRowActualHeight(this.Row + this.RowSpan - 1),
        this.ParentTable.ActualWidth - cellBounds.X,
        this.ParentTable.ActualHeight - cellBounds.Y);
    }

    public void SetPadding(Thickness padding)
    {
      var paddingBuf = this.Padding;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => this.SetPadding(paddingBuf)), this, "SetCellPadding");
      this.Padding = padding;
    }

    public override string ToString()
    {
      return $"{this.Column},{this.Row} : {(this.Content != null ? this.Content.ToString() : "null")}";
    }

    public object GetDragData()
    {
      if (!this.IsEmpty())
      {
        return this;
      }

      return null;
    }

    public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
    {
      // Both changes happen inside one UndoTransaction, which is disposed when the block ends, so
      // the thickness and border option entries are grouped.
      using (new UndoTransaction(this.UndoRedoManager))
      {
        this.SetBorderThickness(borderThicknes);
        this.Border.SetValuesUndoable(customBorderOptions, template);
      }
    }

    public void SetBorderThickness(Thickness borderThickness)
    {
      var borderThicknessBuf = this.BorderThickness;
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetBorderThickness(borderThicknessBuf)), this, "");
      this.BorderThickness = borderThickness;
    }

    /// <summary>
    /// Keeps only which sides are non-zero and scales them by the border's edge value; this
    /// assignment pushes no undo entry.
    /// </summary>
    public void UpdateBorder(BorderOptions borderOptions)
    {
      this.BorderThickness = ThicknessHelper.Create(this.BorderThickness.Left > 0, this.BorderThickness.Top > 0, this.BorderThickness.Right > 0, this.BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
    }

    public bool ContainsMultiEntity()
    {
      return this.Content is IMultiEntityContainer;
    }

    public int GetFilterId()
    {
      // Returns 0 when the content is not a filter container.
      return (this.Content as IMultiEntityContainer<GlobalModel.Filter>)?.EntityId ?? 0;
    }

    /// <summary>
    /// save undo history before replacing cell
    /// </summary>
    public void SetModelUndoable(GlobalModel.StatsTableCell model)
    {
      // The current state is cloned before replacement, so the undo entry holds a snapshot
      // unaffected by later edits.
      var modelBuf = this.GetModel().CloneByProto();
      this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(modelBuf)), this, "StatsTableCell.SetModelUndoable");
      this.SetModel(model);
    }

    # region Drag

    /// <summary>
    /// True when the cell spans more than one column or row.
    /// </summary>
    public bool IsWide()
    {
      return this.ColumnSpan > 1 || this.RowSpan > 1;
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public bool OnDragOver(GlobalModel.Filter filter)
    {
      return this.OnMultiEntityDragOver(filter);
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public bool OnDragOver(GlobalModel.Badge badge)
    {
      return this.OnMultiEntityDragOver(badge);
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public bool OnDragOver(GlobalModel.ExpressionStat expressionStat)
    {
      return this.OnMultiEntityDragOver(expressionStat);
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public bool OnDragOver(StatsTableCellViewModel cell)
    {
      // Highlighting this target first clears every other cell in the table, so only one cell is
      // highlighted while dragging.
      if (!this.IsHighLighted)
      {
        this.ParentTable.UnhighlightAllCells();
        this.IsHighLighted = true;
      }

      // A cell dropped on itself is refused; any other cell is accepted only with the same column
      // and row span, for example 2x1 onto 2x1 but not onto 1x1.
      if (cell == this || cell.ColumnSpan != this.ColumnSpan)
      {
        return false;
      }

      return cell.RowSpan == this.RowSpan;
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public bool OnMultiEntityDragOver(MultiEntity entity)
    {
      // Multi-entity drops are always accepted; the call only moves the highlight to this cell.
      if (!this.IsHighLighted)
      {
        this.ParentTable.UnhighlightAllCells();
        this.IsHighLighted = true;
      }

      return true;
    }

    public void Receive(GlobalModel.Badge badge)
    {
      this.IsHighLighted = false;
      // Each Receive clears the highlight and replaces the content through SetContent, so the drop
      // can be undone.
      this.SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
    }

    public void Receive(GlobalModel.ExpressionStat expressionStat)
    {
      this.IsHighLighted = false;
      this.SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), this.UndoRedoManager, this));
    }

    public void Receive(GlobalModel.Filter filter)
    {
      this.IsHighLighted = false;
      this.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), this.UndoRedoManager, this));
    }

    public void Receive(StatsTableCellViewModel cell)
    {
      this.IsHighLighted = false;

      // The dragged cell's model is cloned and moved to this cell's position, then replaces this
      // cell's model undoably; the source cell is not changed here.
      var model = cell.GetModel().CloneByProto();
      model.Column = this.Column;
      model.Row = this.Row;
      this.SetModelUndoable(model);
    }

    #endregion

    #region DisplayOptions

    private void DisplayOptions_Changed()
    {
      // Changes raised while the display options view model is loading a model are ignored here.
      if (!this.DisplayOptions.IsSettingModel)
      {
        this.DisplayOptionsChanged?.Invoke(this);
        this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault() && this.IsFocused;
      }
    }

    private void DisplayOptions_ModelUpdated()
    {
      this.DisplayOptionsChanged?.Invoke(this);

      // The marker shows only for non-default display options on a focused cell.
      this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault() && this.IsFocused;
    }

    private void DisplayOptions_Changed1()
    {
      this.DisplayOptionsChanged?.Invoke(this);
      // This handler also shows the marker for a cell that is the only selected cell in the parent
      // table, even without focus.
      this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault() && (this.IsFocused || (this.IsSelected && this.ParentTable.SelectedCells.Count == 1));
    }

    #endregion
  }
}
