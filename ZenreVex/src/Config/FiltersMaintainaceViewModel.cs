using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Filter upkeep on the maintenance page: lists the saved filters and hides a filter from the
    /// filter editor or shows it again; the change is saved with the filter.
    /// </summary>
    public class FiltersMaintainaceViewModel : ObservableObject
    {
        private List<Filter> filters;
        private Filter selectedFilter;

        public FiltersMaintainaceViewModel()
        {
            LoadFilters();
        }

        public List<Filter> Filters
        {
            get { return filters; }
            set { filters = value; RaisePropertyChanged("Filters"); }
        }

        public Filter SelectedFilter
        {
            get { return selectedFilter; }
            set { selectedFilter = value; RaisePropertyChanged("SelectedFilter"); }
        }

        /// <summary>Hides the selected filter from the filter editor, or shows it again.</summary>
        public ICommand ToggleHiddenInEditorCommand => new RelayCommand(() =>
        {
            SelectedFilter.IsHiddenInEditor = !SelectedFilter.IsHiddenInEditor;
            Workflow.Get<Repository<Filter>>().SaveObject(SelectedFilter);
            LoadFilters();
        }, () => SelectedFilter != null);

        private void LoadFilters()
        {
            Filters = Workflow.Get<Repository<Filter>>().ListObjects.ToList();
        }
    }
}
