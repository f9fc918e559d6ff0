using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One street of the filter editor: its action rows (the model's actions grouped by
    /// ActionInFilter.Row) and its details.
    /// </summary>
    public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions>
    {
        public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedoManager) : base(model, false)
        {
            Street = street;
            UndoRedoManager = undoRedoManager;
            StreetDetails = new StreetDetailsViewModel();
            ActionRows = new ObservableCollection<ActionRowViewModel>();
            SetModel(model);
        }

        public Streets Street { get; private set; }

        public UndoRedoManager UndoRedoManager { get; private set; }

        public StreetDetailsViewModel StreetDetails { get; private set; }

        public ObservableCollection<ActionRowViewModel> ActionRows { get; private set; }

        public override void SetModel(StreetFilterOptions model)
        {
            ActionRows.Clear();
            foreach (var row in model.Actions.GroupBy(x => x.Row).OrderBy(x => x.Key))
            {
                var rowViewModel = AddActionRow();
                foreach (var action in row)
                    rowViewModel.AddAction(action);
            }
        }

        /// <summary>
        /// The street's actions row by row, each numbered by its row.
        /// </summary>
        public override StreetFilterOptions GetModel(StreetFilterOptions model)
        {
            model.Street = Street;
            model.Actions.Clear();
            for (int i = 0; i < ActionRows.Count; i++)
            {
                foreach (var action in ActionRows[i].Actions)
                {
                    var actionModel = action.GetModel();
                    actionModel.Row = i;
                    model.Actions.Add(actionModel);
                }
            }
            return model;
        }

        /// <summary>
        /// Adds an empty row at the end of the street's line and returns it.
        /// </summary>
        public ActionRowViewModel AddActionRow()
        {
            var row = new ActionRowViewModel(this);
            ActionRows.Add(row);
            return row;
        }
    }
}
