/*
 * View model for a postflop diagram shown inside a stats-table cell. SetModel copies the filter id
 * and display flags from the model into properties that raise change notifications, and GetModel
 * writes them back. The filter changes through SetFilter, which is called directly, by dropping a
 * Filter, or by dropping a cell whose content holds filters. SetFilter and SetParentCell push an
 * undo operation that restores the previous value before they change it. Resizing runs as
 * OnDragStarted, then repeated OnDragDelta, then OnDragCompleted, and each step is forwarded to
 * the drag observer.
 */
using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{

	// Represents PostflopDiagramCell
	public class PostflopDiagramCellContentViewModel : ViewModelBase<PostflopDiagramCellContent>, 
		IDragObserverViewModel, 
		IResizableCellContent,
		IFilterContainer,
		IDropReceiver<Filter>,
		IDropReceiver<StatsTableCellViewModel>
	{
		#region Fields


		/// <summary>
		/// Undo stack that SetParentCell and SetFilter push their inverse operations onto.
		/// </summary>
		private readonly UndoRedoManager undoRedoManager;

		// Parent cell for this diagram.
		StatsTableCellViewModel parentCell = null;

		#endregion
		/// <summary>
		/// SetModel runs last, after the undo manager, parent cell and drag observer are assigned.
		/// SetModel pushes no undo entries.
		/// </summary>
		public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, StatsTableCellViewModel parentCell, UndoRedoManager undoRedoManager, bool isNew)
			: base(model, false, parentCell)
		{
			this.undoRedoManager = undoRedoManager;
			this.parentCell = parentCell;
			IDragObserver = new PostflopDiagramDragObserver(this);
			IsNew = isNew;
			SetModel(model);
		}

		/// <summary>Dropped just now (not loaded).</summary>
		public bool IsNew { get; }

		#region Properties
		
		public StatsTableCellViewModel ParentCell
		{
			get { return parentCell; }
			set { parentCell = value; }
		}


		#endregion
		#region Methods

		/// <summary>
		/// ShowPercents is set before ShowHandsCount, and the two setters clear each other. If a
		/// model has both flags true, ShowHandsCount ends true and ShowPercents ends false.
		/// </summary>
		public override void SetModel(PostflopDiagramCellContent model)
		{
			FilterId = model.FilterId;
			IsVertical = model.IsVertical;
			ShowPercents = model.ShowPercents;
			ShowHandsCount = model.ShowHandsCount;
			ShowWeakHandsPercent = model.ShowWeakHandsPercent;
			IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
			DivideValuesByWtsd = model.DivideValuesByWtsd;
		}


		/// <summary>
		/// Fills the instance that is passed in and returns that same instance. No new model is
		/// created.
		/// </summary>
		public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
		{
			model.FilterId = FilterId;
			model.IsVertical = IsVertical;
			model.ShowPercents = ShowPercents;
			model.ShowHandsCount = ShowHandsCount;
			model.ShowWeakHandsPercent = ShowWeakHandsPercent;
			model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
			model.DivideValuesByWtsd = DivideValuesByWtsd;
			return model;
		}
		/// <summary>
		/// Set parent cell for this content.
		/// </summary>
		public void SetParentCell(StatsTableCellViewModel cell)
		{
			// The current parent is captured before it is replaced, so the pushed operation
			// restores the earlier cell when it is invoked.
			var parentCellBuf = ParentCell;
			undoRedoManager.Push(new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetParentCell(parentCellBuf)), this, "");

			ParentCell = cell;
		}


		#endregion

		#region Display properties

		bool isVertical;
		public bool IsVertical 
		{
			get { return isVertical; }
			set
			{
				isVertical = value;
				RaisePropertyChanged("IsVertical");
			}
		}
		bool showPercents;
		public bool ShowPercents 
		{
			get { return showPercents; }
			set
			{
				showPercents = value;
				// Setting this to true clears ShowHandsCount, and that nested setter raises its
				// own notification first. Setting it to false leaves ShowHandsCount as it is.
				if (value)
					ShowHandsCount = false;
				RaisePropertyChanged("ShowPercents");
			}
		}
		bool showHandsCount;
		public bool ShowHandsCount 
		{
			get { return showHandsCount; }
			set
			{
				showHandsCount = value;
				// This mirrors ShowPercents, so at most one of the two flags is true after either
				// setter runs.
				if (value)
					ShowPercents = false;
				RaisePropertyChanged("ShowHandsCount");
			}
		}
		bool showWeakHandsPercent;
		public bool ShowWeakHandsPercent
		{
			get { return showWeakHandsPercent; }
			set
			{
				showWeakHandsPercent = value;
				RaisePropertyChanged("ShowWeakHandsPercent");
			}
		}
		bool indicatorsHasEqualSizes;
		public bool IndicatorsHasEqualSizes
		{
			get { return indicatorsHasEqualSizes; }
			set
			{
				indicatorsHasEqualSizes = value;
				RaisePropertyChanged("IndicatorsHasEqualSizes");
			}
		}
		bool divideValuesByWtsd;
		public bool DivideValuesByWtsd
		{
			get { return divideValuesByWtsd; }
			set
			{
				divideValuesByWtsd = value;
				RaisePropertyChanged("DivideValuesByWtsd");
			}
		}
		int filterId;
		public int FilterId 
		{
			get { return filterId; }
			set
			{
				filterId = value;
				// The filter entity is looked up on every assignment. When the lookup yields null,
				// FilterName becomes null.
				var filter = value.GetEntity<Filter>();
				FilterName = filter?.Name;
				RaisePropertyChanged("FilterId");
			}
		}
		string filterName = null;
		public string FilterName
		{
			get
			{
				return filterName;
			}
			set
			{
				filterName = value;
				RaisePropertyChanged("FilterName");
			}
		}

		#endregion

		#region IResizableCellContent

		// How much should content be shrank to allow cell border to be present
		Thickness containerMargin;
		[CompareIgnore]
		public Thickness ContainerMargin 
		{
			get { return containerMargin; }
			set
			{
				containerMargin = value; 
				RaisePropertyChanged("ContainerMargin");
			}
		}


		// Represent container(example: grid) for all elements of this diagram in local coors.
		RectViewModel resizingContainerBounds;
		[CompareIgnore]
		public RectViewModel ResizingContainerBounds
		{
			get { return resizingContainerBounds; }
			set
			{
				resizingContainerBounds = value;
				RaisePropertyChanged("ResizingContainerBounds");
			}
		}

		// Represent bounds that should be showed as 'Selected'
		RectViewModel highlightingRectBounds;
		[CompareIgnore]
		public RectViewModel HighlightingRectBounds
		{
			get { return highlightingRectBounds; }
			set
			{
				highlightingRectBounds = value;
				RaisePropertyChanged("HighlightingRectBounds");
			}

		}

		

		/// <summary>
		/// Clears the margin and sets the container to the full content area (0, 0, actualWidth,
		/// actualHeight), so later deltas start from the whole cell.
		/// </summary>
		public void OnDragStarted(double actualWidth, double actualHeight)
		{
			IDragObserver.OnDragStarted();
			ContainerMargin = new Thickness();
			ResizingContainerBounds = new  RectViewModel(new Rect(0, 0, actualWidth, actualHeight));
		}


		public void OnDragCompleted()
		{
			// The observer's completion work and the margin and highlight resets are grouped into
			// one undo transaction.
			using (new UndoTransaction(undoRedoManager, "PostlopDiagram.OnDragCompleted"))
			{
				IDragObserver.OnDragCompleted();
				ContainerMargin = new Thickness();
				HighlightingRectBounds = new  RectViewModel(new Rect());
			}
		}

		public void OnDragDelta(double shiftX, double shiftY, 
			HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
		{
			// A thumb stretched along either axis is ignored, and the drag does nothing.
			if(		 thumbHorizontalAlignment == HorizontalAlignment.Stretch 
				|| thumbVerticalAlightment   == VerticalAlignment.Stretch)
				return;
			DeltaSize deltaSize = ResizingHelper.GetShiftDeltaSize(shiftX, shiftY, 
				thumbHorizontalAlignment, thumbVerticalAlightment);

			
			// The shifted rectangle's width and height are floored at 0 before they are clamped.
			Rect endRect = new Rect(
			ResizingContainerBounds.X + deltaSize.X,
			ResizingContainerBounds.Y + deltaSize.Y,
			Math.Max(0, ResizingContainerBounds.Width  + deltaSize.Width),
			Math.Max(0, ResizingContainerBounds.Height + deltaSize.Height));

			var minContainerBounds = ParentCell.GetMinResizingContainerBounds();
			var maxContainerBounds = ParentCell.GetMaxResizingContainerBounds();

			// Each component is clamped between the parent cell's minimum and maximum bounds. For
			// example, with a minimum width of 20 and a maximum of 100, an end width of 130
			// becomes 100 and an end width of 5 becomes 20.
			ResizingContainerBounds = new RectViewModel(new Rect(
				Math.Min(maxContainerBounds.X, Math.Max(minContainerBounds.X, endRect.X)),
				Math.Min(maxContainerBounds.Y, Math.Max(minContainerBounds.Y, endRect.Y)),
				Math.Min(maxContainerBounds.Width,  Math.Max(minContainerBounds.Width,  endRect.Width)),
				Math.Min(maxContainerBounds.Height, Math.Max(minContainerBounds.Height, endRect.Height))));

			// Left and top equal the container offset, and right and bottom take up the rest of
			// the cell. For example, with a cell width of 200, X of 10 and Width of 150, the right
			// margin is 200 - 10 - 150 = 40.
			ContainerMargin = new Thickness(ResizingContainerBounds.X,
											ResizingContainerBounds.Y, 
					-ResizingContainerBounds.X					  - ResizingContainerBounds.Width  + ParentCell.ActualWidth,
					-ResizingContainerBounds.Y					  - ResizingContainerBounds.Height + ParentCell.ActualHeight);

			// The observer is notified only after the bounds and margin hold their new values.
			IDragObserver.OnDragDelta();
		}

		/// <summary>
		/// Assigned once in the constructor with a PostflopDiagramDragObserver wrapping this
		/// instance.
		/// </summary>
		readonly IDragObserver IDragObserver;
		#endregion

		#region IFilterContainer

		public void SetFilter(Filter filter)
		{
			// The old id is stored instead of the entity, so undo resolves the filter through
			// GetEntity at the time it runs.
			var filterIdBuf = FilterId;
			undoRedoManager.Push(new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetFilter(filterIdBuf.GetEntity<Filter>())), this, "PostflopDiagram.SetFilter");

			// A null filter gives id 0 and a null name. FilterName is then set from the passed
			// filter, replacing the name that the FilterId setter looked up.
			FilterId = filter?.Id ?? 0;
			FilterName = filter?.Name;
			
		}

		#endregion

		#region IDropReceiver

		public bool OnDragOver(Filter obj)
		{
			// Clears the highlight on every table cell while the drag hovers, and accepts any
			// filter.
			ParentCell.ParentTable.UnhighlightAllCells();
			return true;
		}

		public void Receive(Filter filter)
		{
			SetFilter(filter);
		}

		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			ParentCell.ParentTable.UnhighlightAllCells();
			// A cell is accepted only when its content implements IMultiEntityContainer<Filter>.
			return cell.Content is IMultiEntityContainer<Filter>;
		}

		public void Receive(StatsTableCellViewModel cell)
		{
			// Takes the dropped cell's filter id and resolves it to a Filter before applying it.
			// The undo entry comes from SetFilter.
			SetFilter(cell.GetFilterId().GetEntity<Filter>());
		}

		#endregion
	}
}
