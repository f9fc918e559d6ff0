using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor view model whose parts show filters.
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();
    }
}
