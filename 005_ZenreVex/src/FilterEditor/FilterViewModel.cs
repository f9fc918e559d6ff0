using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter editor's root: the filter's name and description and its actions tab, sharing one
    /// undo/redo history. The hand options are kept as loaded.
    /// </summary>
    public class FilterViewModel : ViewModelBase<Filter>
    {
        private string name;
        private string description;
        private FilterActionTabViewModel actionsTab;

        public FilterViewModel(Filter model) : base(model, false)
        {
            UndoRedoManager = new UndoRedoManager();
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; private set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public FilterActionTabViewModel ActionsTab
        {
            get { return actionsTab; }
            set
            {
                actionsTab = value;
                RaisePropertyChanged("ActionsTab");
            }
        }

        public override void SetModel(Filter model)
        {
            Name = model.Name;
            Description = model.Description;
            ActionsTab = new FilterActionTabViewModel(model, UndoRedoManager);
        }

        public override Filter GetModel(Filter model)
        {
            model.Name = Name;
            model.Description = Description;
            return ActionsTab.GetModel(model);
        }
    }
}
