using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A page item holding a stats table: the table's own minimum size bounds the item's.
    /// </summary>
    public class StatsTablePageItemViewModel : StatPageItemViewModel
    {
        public StatsTablePageItemViewModel(StatPageItem model, StatsTableViewModel table, UndoRedoManager undoRedoManager, object parent)
            : base(model, table, undoRedoManager, parent)
        {
            table.Parent = this;
        }

        public StatsTableViewModel Table => (StatsTableViewModel)Content;
    }
}
