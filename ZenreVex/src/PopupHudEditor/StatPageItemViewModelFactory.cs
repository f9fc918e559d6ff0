/*
 * Builds the view model for a stat page item, choosing the wrapper class from the runtime type of
 * the item's content.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;

namespace ZenreVex.PopupHudEditor
{
	public static class StatPageItemViewModelFactory
	{
		public static StatPageItemViewModel GetViewModel(this StatPageItem statPageItem, UndoRedoManager undoRedoManager, object parent)
		{
			// Stats tables and preflop diagrams get dedicated wrappers, and their inner view
			// models are built here with null in one argument.
			if (statPageItem.Content is StatsTable)
			{
				StatsTable statsTable = statPageItem.Content.Cast<StatsTable>();
				return new StatsTablePageItemViewModel(
					statPageItem,
					new StatsTableViewModel(
						statsTable,
						undoRedoManager,
						null
					),
					undoRedoManager,
					parent
				);
			}

			if (statPageItem.Content is PreflopDiagramOptions)
			{
				return new PreflopDiagramPageItemViewModel(
					statPageItem,
					new PreflopDiagramViewModel(
						statPageItem.Content.Cast<PreflopDiagramOptions>(),
						null,
						undoRedoManager
					),
					undoRedoManager,
					parent
				);
			}

			// Any other content builds its own view model through GetViewModel, with the same undo
			// manager and parent.
			return new StatPageItemViewModel(
				statPageItem,
				statPageItem.Content.GetViewModel(undoRedoManager, parent),
				undoRedoManager,
				parent
			);
		}
	}
}
