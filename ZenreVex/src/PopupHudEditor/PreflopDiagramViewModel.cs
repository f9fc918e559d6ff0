/*
 * Holds a preflop diagram's size as an id and an edge length alongside its filter. On save, SizeId
 * is written into the options and the base class then adds the filter id. SetSize and the two size
 * commands each update both values and store the chosen id as the last created diagram size.
 */
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramViewModel : FilterContainerViewModel<PreflopDiagramOptions>
	{
		private readonly UndoRedoManager undoRedoManager;
		private int sizeId;
		private double edge;
		private ICommand incrementSizeCommand;
		private ICommand decrementSizeCommand;

		public PreflopDiagramViewModel(PreflopDiagramOptions model, object parent, UndoRedoManager undoRedoManager)
			: base(model, undoRedoManager, parent)
		{
			this.undoRedoManager = undoRedoManager;
			IncrementSizeCommand = new global::Common.RelayCommand(IncrementSizeExecute);
			DecrementSizeCommand = new global::Common.RelayCommand(DecrementSizeExecute);
		}

		public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
		{
			model.SizeId = SizeId;
			return base.GetModel(model);
		}

		public override void SetModel(PreflopDiagramOptions model)
		{
			SizeId = model.SizeId;
			// The options carry only the id, so the edge is looked up here.
			Edge = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(model.SizeId).Edge;
			base.SetModel(model);
		}

		public int SizeId
		{
			get { return sizeId; }
			set
			{
				sizeId = value;
				RaisePropertyChanged(nameof(SizeId));
			}
		}

		public double Edge
		{
			get { return edge; }
			set
			{
				edge = value;
				RaisePropertyChanged(nameof(Edge));
			}
		}

		public ICommand IncrementSizeCommand
		{
			get { return incrementSizeCommand; }
			set { incrementSizeCommand = value; }
		}

		public ICommand DecrementSizeCommand
		{
			get { return decrementSizeCommand; }
			set { decrementSizeCommand = value; }
		}

		public void SetSize(PreflopDiagramSize size)
		{
			SizeId = size.Id;
			Edge = size.Edge;

			ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
		}

		/// <summary>
		/// Takes the first size in list order whose edge is larger than Edge; with edges 100, 150,
		/// 200 and Edge 150 it picks 200, and when none is larger nothing changes.
		/// </summary>
		public void IncrementSizeExecute()
		{
			foreach (PreflopDiagramSize size in PreflopDiagramAllowedSizes.Sizes)
			{
				if (size.Edge <= Edge)
					continue;

				SizeId = size.Id;
				Edge = size.Edge;
				ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
				return;
			}
		}
		
		/// <summary>
		/// Scans from the end and takes the first size with a smaller edge; with the same edges and
		/// Edge 150 it picks 100, and an empty list skips the loop.
		/// </summary>
		public void DecrementSizeExecute()
		{
			int minSizeIndex = 0;
			int maxSizeIndex = PreflopDiagramAllowedSizes.Sizes.Count - 1;
			for (int i = maxSizeIndex; i >= minSizeIndex; i--)
			{
				var size = PreflopDiagramAllowedSizes.Sizes[i];
				if (size.Edge >= Edge)
					continue;

				SizeId = size.Id;
				Edge = size.Edge;
				ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
				return;
			}
		}
	}
}
