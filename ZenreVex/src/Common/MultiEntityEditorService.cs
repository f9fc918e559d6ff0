using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a copy of the entity in the view model the factory makes, shown by the registered
    /// IMultiEntityDialogService; on OK the view model's model is saved (a new entity gets the next
    /// free Id).
    /// </summary>
    public class MultiEntityEditorService<T, TViewModel> : IMultiEntityEditorService<T>
        where T : MultiEntity, new()
        where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> factory;

        public MultiEntityEditorService(Func<T, TViewModel> factory)
        {
            this.factory = factory;
        }

        public T Edit(T entity)
        {
            var viewModel = factory(entity == null ? new T() : entity.CloneByProto());
            if (!ShowDialog(viewModel))
                return null;
            return MultyEntityExtensions.SaveEntity(viewModel.GetModel());
        }

        protected virtual bool ShowDialog(TViewModel viewModel)
        {
            return Workflow.Get<IMultiEntityDialogService>().ShowDialog(viewModel);
        }
    }
}
