/*
 * After each resize shift, snaps the item's width to the nearest allowed diagram size. Only when
 * that size's id differs from the diagram's current one is it applied to the diagram view model,
 * which also records it as the last created size.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramPageItemViewModel : StatPageItemViewModel
	{
		private readonly PreflopDiagramViewModel viewModel;
		private readonly UndoRedoManager undoRedoManager;

		public PreflopDiagramPageItemViewModel(StatPageItem model, PreflopDiagramViewModel viewModel, UndoRedoManager undoRedoManager, object parent)
			: base(model, viewModel, undoRedoManager, parent)
		{
			this.viewModel = viewModel;
			this.undoRedoManager = undoRedoManager;
		}

		public override void Shift(DeltaSize delta)
		{
			base.Shift(delta);

			PreflopDiagramSize size = PreflopDiagramAllowedSizes.GetNearestSize(Bounds.Width);
			if (size.Id != viewModel.SizeId)
				viewModel.SetSize(size);
		}
	}
}
