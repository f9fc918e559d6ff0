using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The filter editor: a filter's copy in a FilterViewModel, shown in its own window.
    /// </summary>
    public class FilterEditorSevice : MultiEntityEditorService<Filter, FilterViewModel>
    {
        public FilterEditorSevice() : base(x => new FilterViewModel(x))
        {
        }

        protected override bool ShowDialog(FilterViewModel viewModel)
        {
            return new FilterEditorWindow { DataContext = viewModel }.ShowDialog() == true;
        }
    }
}
