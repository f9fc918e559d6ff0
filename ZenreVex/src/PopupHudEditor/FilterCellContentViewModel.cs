/*
 * Shows a stored filter's statistic in a cell and exposes the shown entity id again as FilterId,
 * so code that works with filter containers can read and replace it.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing a filter's statistic.
    /// </summary>
    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>, IFilterContainer
    {
        public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }

        /// <summary>
        /// FilterId is EntityId under another name; setting it goes through EntityId, so Entity is
        /// looked up again and bound views refresh.
        /// </summary>
        public int FilterId
        {
            get { return EntityId; }
            set { EntityId = value; }
        }
    }
}
