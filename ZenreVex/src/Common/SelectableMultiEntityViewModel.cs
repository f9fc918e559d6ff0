using System.Collections.Generic;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks one entity of T from the stored ones (or none, when isNoValueOptionPossible).
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : ObservableObject where T : MultiEntity
    {
        private T selectedEntity;

        public SelectableMultiEntityViewModel(T selectedEntity, bool isNoValueOptionPossible = false)
        {
            this.selectedEntity = selectedEntity;
            IsNoValueOptionPossible = isNoValueOptionPossible;
        }

        public bool IsNoValueOptionPossible { get; }

        public IEnumerable<T> Entities => Workflow.Get<Repository<T>>().ListObjects;

        public T SelectedEntity
        {
            get { return selectedEntity; }
            set
            {
                selectedEntity = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>The selected entity's id, 0 when none is selected.</summary>
        public int GetId()
        {
            return SelectedEntity?.Id ?? 0;
        }
    }
}
