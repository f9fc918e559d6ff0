/*
 * Ties a model's filter id to a live Filter object. SetModel and Receive both go through the
 * FilterId setter, which resolves the id with GetFilter and raises change notifications for both
 * properties. GetModel writes the id back, or 0 when no filter is set. The constructor subscribes
 * to the saved-filter event, so a saved filter whose id matches the current one replaces Filter.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class FilterContainerViewModel<T> : ViewModelBase<T>, IDropReceiver<Filter>, IFilterContainer where T : IFilterContainer
	{
		private readonly UndoRedoManager undoRedoManager;

		private Filter filter;

		protected FilterContainerViewModel(T model, UndoRedoManager undoRedoManager, object parent)
			: base(model, true, parent)
		{
			this.undoRedoManager = undoRedoManager;
			EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(OnFilterSaved);
		}

		public Filter Filter
		{
			get { return filter; }
			set
			{
				filter = value;
				RaisePropertyChanged(nameof(Filter));
			}
		}

		public int FilterId
		{
			get
			{
				return Filter?.Id ?? 0;
			}
			set
			{
				Filter = value.GetFilter();
				RaisePropertyChanged(nameof(FilterId));
			}
		}

		public override void SetModel(T model)
		{
			FilterId = model.FilterId;
		}

		public override T GetModel(T model)
		{
			var filterId = Filter?.Id ?? 0;
			model.FilterId = filterId;
			return model;
		}

		public bool OnDragOver(Filter obj)
		{
			// Any dragged filter is accepted, and a drop then swaps the current filter through
			// Receive.
			return true;
		}

		public void Receive(Filter filter)
		{
			FilterId = filter.Id;
		}

		private void OnFilterSaved(Filter filter)
		{
			if (filter.Id == FilterId)
				Filter = filter;
		}
	}
}
