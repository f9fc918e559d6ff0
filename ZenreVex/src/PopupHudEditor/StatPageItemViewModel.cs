/*
 * Edits one item of a stat page: its bounds, display options, border and content, with the editing
 * recorded in an undo history. SetModel builds the child view models from a StatPageItem, and
 * GetModel and ConfigureModel write them back. A drag runs in a fixed order. OnDragStarted makes a
 * new drag observer, puts the rendered size in place of NaN dimensions and opens an undo
 * transaction. OnDragDelta turns each thumb move into a DeltaSize for Shift, and OnDragCompleted
 * restores the NaN dimensions and closes the transaction. Other methods walk the Parent chain to
 * place the item relative to the root, clip it to its ancestor items, or mass-clone it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;
using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, ISelectable<StatPageItemViewModel>, ISelectable, IParent, IDragObserverViewModel, IMassCloneable, IHasIsDisplayOptionsHidden
    {
		/// <summary>
		/// Shift, SetBounds and the drag transaction record their undo entries here, and MassClone
		/// passes it to the cloned content and item.
		/// </summary>
		public readonly UndoRedoManager UndoRedoManager;

        public event Action<StatPageItemViewModel> Selected;
        public event Action<StatPageItemViewModel> Unselected;

        /// <summary>
        /// Replaced at every OnDragStarted. OnDragDelta and OnDragCompleted call it without a null
        /// check, so a drag must begin with OnDragStarted.
        /// </summary>
        public IDragObserver DragObserver;

        /// <summary>
        /// A move is applied only when the new X and Y are strictly greater than these limits. For
        /// example, with MinXPosition 0, X 5 and shiftX -5, x is 0, so the move is dropped.
        /// </summary>
        public double MinXPosition;
        public double MinYPosition;

        /// <summary>
        /// Bounds pass through Rounded(0). Null display options become a fresh default object so
        /// that DisplayOptions is never null. The marker is shown only when the model carried
        /// non-default options. Each call subscribes OnDisplayOptionsChanged on the new
        /// DisplayOptions view model.
        /// </summary>
        public override void SetModel(StatPageItem model)
        {
            Bounds = new RectViewModel(model.Bounds.Rounded(0));
            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            DisplayOptions.Changed += OnDisplayOptionsChanged;

			Border = new BorderOptionsViewModel(model.Border);
			IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
		}

		/// <summary>
		/// Content is written separately from ConfigureModel, so MassClone can build an item model
		/// without it.
		/// </summary>
		public override StatPageItem GetModel(StatPageItem model)
		{
            ConfigureModel(model);
            model.Content = (ProtoObject)Content.GetModelBase();
            return model;
		}

		/// <summary>
		/// Default display options are stored as null, which reverses SetModel's null-to-default
		/// step. The model is returned so that calls can be chained, as MassClone does.
		/// </summary>
		private StatPageItem ConfigureModel(StatPageItem model)
		{
            model.Bounds = Bounds.GetModel().Rounded(0);
            model.DisplayOptions = DisplayOptions.GetModel();
            if (model.DisplayOptions.IsDefault())
                model.DisplayOptions = null;
            model.Border = Border.GetModel();
            model.IsDisplayOptionsHidden = IsDisplayOptionsHidden;
            return model;
		}

		public Guid IdInPage { get; set; }

        private double _minWidth;
        public double MinWidth
        {
            get { return _minWidth; }
            set { _minWidth = value; RaisePropertyChanged(); }
        }
        private double _minHeight;
        public double MinHeight
        {
            get { return _minHeight; }
            set { _minHeight = value; RaisePropertyChanged(); }
        }

        private RectViewModel _bounds;
        public RectViewModel Bounds
        {
            get { return _bounds; }
            set
            {
                _bounds = value;
                RaisePropertyChanged();
            }
        }

        private DisplayOptionsViewModel _displayOptions;
        public DisplayOptionsViewModel DisplayOptions
        {
            get { return _displayOptions; }
            set
            {
                _displayOptions = value;
                RaisePropertyChanged();
            }
        }

        private bool _isDisplayOptionsHidden;
        public bool IsDisplayOptionsHidden
        {
            get { return _isDisplayOptionsHidden; }
            set
            {
				_isDisplayOptionsHidden = value;
				RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Setting Parent on the content lets FindParent and GetBoundsRelativeToRoot climb from the
        /// content back through this item.
        /// </summary>
        private ViewModelBase _content;
        public ViewModelBase Content
        {
            get { return _content; }
            set
            {
                _content = value;
                if (value != null)
                {
                    value.Parent = this;
                }
                RaisePropertyChanged();
            }
        }

		private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Events and the editor notification fire only on a real change, but
                // PropertyChanged is raised on every set.
                bool isChanged = _isSelected != value;
                _isSelected = value;
                if (isChanged)
                {
                    if (value == true)
                    {
                        if (Selected != null)
                            Selected(this);
                        // The editor is told about the selected Content, not this wrapper.
                        // Selected subscribers have already run by then.
                        EditorViewModel viewModel = this.FindParent<EditorViewModel>();
                        if (viewModel != null)
                            viewModel.OnItemInWorkingAreaSelected(Content);
                    }
                    else if (Unselected != null)
                        Unselected(this);
                }
                RaisePropertyChanged();
            }
        }

        public void Select()
        {
			IsSelected = true;
        }

        private bool _isEdgeResizingAllowed = true;
        public bool IsEdgeResizingAllowed
        {
            get { return _isEdgeResizingAllowed; }
            set { _isEdgeResizingAllowed = value; RaisePropertyChanged();}
        }

        /// <summary>
        /// This flag is required when isBoundsNan is set to false manually. 
        /// So after drag ended we can set the dimensions that were NaN back to NaN
        /// </summary>
        protected bool IsBoundsNan;
        /// <summary>
        /// These record which dimensions were NaN when the drag began, so that OnDragCompleted
        /// resets only those.
        /// </summary>
        private bool _isWidthNan, _isHeightNan;

        /// <summary>
        /// Filled by OnDragStarted with the bounds from before any NaN dimension is replaced.
        /// </summary>
        protected Rect PreviewDragBounds;

		private bool _isDisplayOptionsMarkerShown;
		public bool IsDisplayOptionsMarkerShown
		{
			get
			{
				return _isDisplayOptionsMarkerShown;
			}
			set
			{
				_isDisplayOptionsMarkerShown = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Created per drag. The undo entries that Shift pushes during the drag are pushed between
		/// StartTransaction and EndTransaction on this transaction.
		/// </summary>
		private UndoTransaction Transaction;

		private BorderOptionsViewModel _border;
		public BorderOptionsViewModel Border
		{
			get { return _border; }
			set
			{
				_border = value;
				RaisePropertyChanged();
			}
		}

		private ICommand _copyPageItemCommand;
		public ICommand CopyPageItemCommand
		{
			get { return _copyPageItemCommand; }
			set { _copyPageItemCommand = value; }
		}

		/// <summary>
		/// actualWidth and actualHeight are the rendered size. They are used only for the
		/// dimensions that are NaN.
		/// </summary>
		public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();

            PreviewDragBounds = Bounds.GetModel();
            // An auto-sized item has NaN width or height, and adding drag deltas to NaN would keep
            // it NaN. The rendered size is used during the drag. OnDragCompleted sets the dimensions
            // that were NaN back to NaN.
            _isWidthNan = double.IsNaN(Bounds.Width);
            _isHeightNan = double.IsNaN(Bounds.Height);
            if (_isWidthNan || _isHeightNan)
            {
                IsBoundsNan = true;
                if (_isWidthNan)
                    Bounds.Width = actualWidth;
                if (_isHeightNan)
                    Bounds.Height = actualHeight;
            }
            Transaction = new UndoTransaction("");

            UndoRedoManager.StartTransaction(Transaction);
        }

		/// <summary>
		/// The observer is told first. NaN is restored before the transaction ends, and IsBoundsNan
		/// is cleared for the next drag.
		/// </summary>
		public virtual void OnDragCompleted()
		{
			DragObserver.OnDragCompleted();
			if (IsBoundsNan)
			{
				if (_isWidthNan)
					Bounds.Width = double.NaN;
				if (_isHeightNan)
					Bounds.Height = double.NaN;
				IsBoundsNan = false;
			}
			UndoRedoManager.EndTransaction(Transaction);
		}

		/// <summary>
		/// The thumb's alignment picks which edges move. Left and top deltas move the position and
		/// shrink the size by the same amount, so the opposite edge stays put. Example: X 10, Width
		/// 100, shiftX 20 on the left thumb, MinWidth 50: 80 is at least 50, so Shift gets (20, 0,
		/// -20, 0) and the result is X 30, Width 80.
		/// </summary>
		public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta = null;
            if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width + shiftX >= MinWidth)
                    delta = new DeltaSize(0, 0, shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width - shiftX >= MinWidth)
                {
					delta = new DeltaSize(shiftX, 0, -shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                if (Bounds.Height - shiftY >= MinHeight)
                    delta = new DeltaSize(0, shiftY, 0, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                if (Bounds.Height + shiftY >= MinHeight)
                    delta = new DeltaSize(0, 0, 0, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
            {
				// The corner thumbs skip the minimum-size check. Shift still clamps width and
				// height to MinWidth and MinHeight, but the position delta is applied in full.
				delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
				delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
			{
				delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
			}
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
				delta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else
            {
                // Every alignment pair not matched above, such as Center with Center, moves the
                // item without resizing it.
                double x = Bounds.X + shiftX, y = Bounds.Y + shiftY;
                if (x > MinXPosition && y > MinYPosition)
                {
                    delta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }
            
            // The observer hears about a delta only when one was built and CanShift accepted it.
            if (delta != null && CanShift(delta))
            {
                Shift(delta);
                DragObserver.OnDragDelta();
            }
        }

        /// <summary>
        /// The hook that lets derived classes veto a shift. Here every delta is accepted.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }


        /// <summary>
        /// The delta is added first. Then the size is clamped to the minimums, and all four values
        /// go through RoundDeviation.
        /// </summary>
        public virtual void Shift(DeltaSize delta)
        {
            double curX = Bounds.X;
            double curY = Bounds.Y;
            double curWidth = Bounds.Width;
            double curheight = Bounds.Height;
            // The undo entry is pushed before Bounds changes. It replays Shift with the change
            // from the bounds at undo time back to these, so a clamped size is undone by what it
            // really changed. Example: a delta of (10, 0, -10, 0) is undone by (-10, 0, 10, 0).
            UndoRedoManager.Push<StatPageItemViewModel>(x =>
            {
                // A NaN dimension at undo time is briefly set to the captured size, so the
                // replayed delta for it is 0 instead of NaN. It is then put back to NaN.
                bool isWidthNaN = false;
                if (double.IsNaN(x.Bounds.Width))
                {
                    x.Bounds.Width = curWidth;
                    isWidthNaN = true;
                }
                bool isHeightNaN = false;
                if (double.IsNaN(x.Bounds.Height))
                {
                    x.Bounds.Height = curheight;
                    isHeightNaN = true;
                }
                // The replayed delta is the gap between the bounds at undo time and the captured
                // ones. Because it runs through Shift, it is clamped and rounded, and it pushes an
                // undo entry of its own.
                Shift(new DeltaSize(curX - x.Bounds.X, curY - x.Bounds.Y, curWidth - x.Bounds.Width, curheight - x.Bounds.Height));
                if (isWidthNaN)
                {
                    x.Bounds.Width = double.NaN;
                }
                if (isHeightNaN)
                {
                    x.Bounds.Height = double.NaN;
                }
            }, this, "");
            // Position and size are changed separately, so each assignment raises its own change
            // on Bounds.
            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;
            Bounds.Width = Math.Max(Bounds.Width, MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, MinHeight).RoundDeviation();
            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();
        }

		public void SetBounds(Rect bounds)
		{
			// The value is captured before SetModel applies the new rect. Undo calls SetBounds
			// with it, which pushes another entry of the same kind.
			Rect boundsBuf = Bounds.GetModel(bounds);
			UndoRedoManager.Push<StatPageItemViewModel>(x =>
			{
				x.SetBounds(boundsBuf);
			}, this, "SetBounds");
			Bounds.SetModel(bounds);
		}

		/// <summary>
		/// Content is the single child, and it is yielded even when null.
		/// </summary>
		public IEnumerable<object> GetChildren()
        {
            yield return Content;
        }

		/// <summary>
		/// For popup content the gap is the popup's non-working-area thickness. Otherwise it is 2
		/// on every side, the same inset GetBoundsRelativeToRoot adds for each ancestor item.
		/// </summary>
		public Thickness GetGapBetweenContent()
		{
            return Content is PopupViewModel ? (Content.Cast<PopupViewModel>()).GetNonWorkingAreaThickness() : new Thickness(2);
		}

		/// <summary>
		/// Each ancestor item adds its X and Y plus a fixed 2, and each ancestor popup adds its
		/// left and top non-working-area thickness. The walk stops at the first parent that is not
		/// IHasParent. Example: an item at (5, 5) inside an item at (10, 20) gives (17, 27).
		/// </summary>
		public Rect GetBoundsRelativeToRoot()
		{
            Rect bounds = Bounds.GetModel();
            object parent = Parent;
            while (parent != null)
            {
                if (parent is StatPageItemViewModel)
                {
                    RectViewModel parentBounds = (parent as StatPageItemViewModel).Bounds;
                    bounds = bounds.Shift(parentBounds.X + 2, parentBounds.Y + 2);
                }
                if (parent is PopupViewModel)
                {
                    Thickness thickness = (parent as PopupViewModel).GetNonWorkingAreaThickness();
                    bounds = bounds.Shift(thickness.Left, thickness.Top);
                }
                if (parent is IHasParent)
                    parent = (parent as IHasParent).Parent;
                else
                    parent = null;
            }
            return bounds;
		}

        // Only works for non-nan bounds
		public Rect GetVisibleBoundsRelativeToRoot()
		{
            // Position comes from the root-relative bounds, and size comes from the clipped bounds
            // of GetVisibleBounds. default(Rect) means nothing is visible.
            Rect bounds = GetBoundsRelativeToRoot();

            Rect visibleBounds = default(Rect);
			Rect rootBounds = GetVisibleBounds();
			if (rootBounds == default(Rect))
			{
				return visibleBounds;
			}

			return new Rect(bounds.X, bounds.Y, rootBounds.Width, rootBounds.Height);
		}

        /// <summary>
        /// A top-level item returns its own bounds unclipped. A nested item keeps the smaller of
        /// its size and the room left in its parent's visible area after its own offset. Example:
        /// parent visible width 100, X 70 and Width 50 give 30. A zero or negative result returns
        /// default(Rect), which makes any child's room negative as well.
        /// </summary>
        public Rect GetVisibleBounds()
        {
            StatPageItemViewModel parent = this.FindParent<StatPageItemViewModel>();
            if (parent == null)
            {
                return Bounds.GetModel();
            }
            Rect parentBounds = parent.GetVisibleBounds();
            double visibleWidth = Math.Min(Bounds.Width, parentBounds.Width - Bounds.X);
            double visibleHeight = Math.Min(Bounds.Height, parentBounds.Height - Bounds.Y);

            if (visibleHeight > 0 && visibleWidth > 0)
            {
                return new Rect(Bounds.X, Bounds.Y, visibleWidth, visibleHeight);
            }

            return default(Rect);
        }

        public bool HasVisibleBounds()
        {
            // A top-level item whose bounds equal default(Rect) also counts as not visible.
            return GetVisibleBounds() != default(Rect);
        }

        private void Buffer()
        {
            // Stores a one-element list holding just this item in the shared buffer.
            Common.Buffer.SetData(new List<StatPageItemViewModel> { this });
        }

        private void OnDisplayOptionsChanged()
        {
            // The marker tracks whether the current options differ from the defaults, as in
            // SetModel.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault();
        }

        /// <summary>
        /// Content is cloned in one of three ways. Mass-cloneable content clones itself with a null
        /// parent. Filter containers get a proto clone, and their FilterId is pointed at a filter
        /// cloned by the helper when the old id resolves to a filter. Any other content gets a
        /// plain proto clone.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            ViewModelBase content;
            if (Content is IMassCloneable)
            {
                content = Content.Cast<IMassCloneable>().MassClone(dialogResult, null, massCloneHelper);
            }
            else
            {
                if (Content is IFilterContainer)
                {
                    content = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager);
                    var container = (IFilterContainer)content;
                    var filter = container.FilterId.GetFilter();
                    if (filter != null)
                    {
                        container.FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                    }
                }
                else
                {
                    content = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), undoRedoManager: UndoRedoManager);
                }
            }

			// ConfigureModel fills a fresh model from this item's bounds, options and border but
			// leaves Content unset. The cloned content goes to the constructor instead.
			StatPageItem model = ConfigureModel(new StatPageItem()).CloneByProto();
            // Display conditions are rewritten only when both dialog options are set.
            // GetOrCreateDisplayOptions supplies an object even though ConfigureModel stored null
            // for default options.
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                massCloneHelper.SetDisplayOptions(model.GetOrCreateDisplayOptions(), dialogResult);
            }
            return new StatPageItemViewModel(model, content, UndoRedoManager, parent);
        }
    }
}
