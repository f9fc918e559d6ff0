using System.Collections.ObjectModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One step of a street's line in the filter editor: its actions are alternatives for that step.
    /// Parent is the street's StreetFilterOptionsViewModel.
    /// </summary>
    public class ActionRowViewModel : ObservableObject, ISelectable
    {
        private bool isSelected;

        public ActionRowViewModel(object parent)
        {
            Parent = parent;
            Actions = new ObservableCollection<ActionInFilterViewModel>();
        }

        public object Parent { get; private set; }

        public ObservableCollection<ActionInFilterViewModel> Actions { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Adds an action to the row and returns its view model.
        /// </summary>
        public ActionInFilterViewModel AddAction(ActionInFilter action)
        {
            var viewModel = new ActionInFilterViewModel(action, this);
            Actions.Add(viewModel);
            return viewModel;
        }
    }
}
