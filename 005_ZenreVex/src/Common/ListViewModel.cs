using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a list of models, one view model per item, made by the given factory (or by the view
    /// model's constructor taking the model).
    /// </summary>
    public class ListViewModel<T, TViewModel> : ObservableObject where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> factory;

        public ListViewModel(List<T> items, UndoRedoManager undoRedoManager, Func<T, TViewModel> factory = null)
        {
            UndoRedoManager = undoRedoManager;
            this.factory = factory ?? (x => (TViewModel)Activator.CreateInstance(typeof(TViewModel), x));
            Items = new ObservableCollection<TViewModel>((items ?? new List<T>()).Select(this.factory));
        }

        public UndoRedoManager UndoRedoManager { get; private set; }

        public ObservableCollection<TViewModel> Items { get; private set; }

        public List<T> GetModel()
        {
            return Items.Select(x => x.GetModel()).ToList();
        }
    }
}
