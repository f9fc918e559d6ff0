using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter editor's root: the filter's name and description and its actions tab, sharing one
    /// undo/redo history. The hand options are kept as loaded.
    /// </summary>
    public class FilterViewModel : NamedEntityViewModel<Filter>
    {
        private FilterActionTabViewModel actionsTab;

        public FilterViewModel(Filter model) : base(model, false)
        {
            UndoRedoManager = new UndoRedoManager();
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; private set; }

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
            base.SetModel(model);
            ActionsTab = new FilterActionTabViewModel(model, UndoRedoManager);
        }

        public override Filter GetModel(Filter model)
        {
            return ActionsTab.GetModel(base.GetModel(model));
        }
    }
}
