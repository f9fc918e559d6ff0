using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// A list of filters, shown by name.
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>
    {
        public FiltersListViewModel(List<Filter> filters) : base(filters, null, x => new MultiEntityViewModel<Filter>(x))
        {
        }
    }
}
