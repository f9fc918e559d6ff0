/*
 * Keeps a List of models as an observable collection of item view models, each built by the
 * factory with this list as its Parent. Add, RemoveItem and InsertItem change the collection and,
 * when an undo manager was given, push the opposite change. Undoing an add removes the item, and
 * undoing a removal puts it back at its old index. GetModel rebuilds the list from the items in
 * their current order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a list of models as a list of item view models. Without a factory an item view model
    /// is made by its constructor that takes the model.
    /// </summary>
    public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> factory;
        private ObservableCollection<TViewModel> items;

        public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager = null, Func<TModel, TViewModel> factory = null)
            : base(model, false)
        {
            UndoRedoManager = undoRedoManager;
            // The default factory calls TViewModel's constructor with the model as its only
            // argument, so a type without such a public constructor fails at the first item.
            this.factory = factory ?? (x => (TViewModel)Activator.CreateInstance(typeof(TViewModel), x));
            // SetModel runs here, after the factory is stored, because it builds every item
            // through the factory.
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<TViewModel> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaisePropertyChanged();
            }
        }

        private TViewModel selectedItem;

        public event Action<TViewModel> SelectedItemChanged;

        public TViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged();
                SelectedItemChanged?.Invoke(value);
            }
        }

        public TViewModel Add(TModel model)
        {
            var item = factory(model);
            item.Parent = this;
            Items.Add(item);
            // The pushed action is the opposite of this change: it removes the item that was just
            // added.
            UndoRedoManager?.Push<ListViewModel<TModel, TViewModel>>(x => x.RemoveItem(item), this, "ListAdd");
            return item;
        }

        public void InsertItem(TViewModel item, int index)
        {
            item.Parent = this;
            Insert(index, item);
        }

        public void RemoveItem(TViewModel item)
        {
            var index = Items.IndexOf(item);
            // An item not in the list is ignored, and nothing is pushed.
            if (index < 0)
                return;
            Items.RemoveAt(index);
            // The index is captured before removal: removing b from [a, b, c] takes index 1, and
            // undoing puts b back at index 1.
            UndoRedoManager?.Push<ListViewModel<TModel, TViewModel>>(x => x.Insert(index, item), this, "ListRemove");
        }

        private void Insert(int index, TViewModel item)
        {
            Items.Insert(index, item);
            UndoRedoManager?.Push<ListViewModel<TModel, TViewModel>>(x => x.RemoveItem(item), this, "ListInsert");
        }

        public override void SetModel(List<TModel> model)
        {
            // A null model gives an empty list; the whole collection is replaced, and nothing is
            // pushed to the undo manager.
            Items = new ObservableCollection<TViewModel>((model ?? new List<TModel>()).Select(x =>
            {
                var item = factory(x);
                item.Parent = this;
                return item;
            }));
        }

        public override List<TModel> GetModel(List<TModel> model)
        {
            // The argument is ignored; each item's own model is collected into a new list.
            return Items.Select(x => x.GetModel()).ToList();
        }
    }
}
