using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The preflop diagram settings' action-profit ranges (ConfigPreflopDiagram.ActionProfitRanges):
    /// a list of colour ranges with its own undo history.
    /// </summary>
    public class PreflopRangeGroupsListViewModel : ListViewModel<ColorRange, ColorRangeViewModel>
    {
        public PreflopRangeGroupsListViewModel(List<ColorRange> model)
            : base(model, new UndoRedoManager())
        {
        }
    }
}
