/*
 * Holds one popup tab's items in the editor. SetModel builds item view models from the model.
 * Every item that is loaded, added or cloned is wired through AttachItem, so its Selected and
 * Unselected events keep SelectedItems and FocusedStatsTable in step. AddItem and RemoveItem each
 * push their inverse onto the page's undo history. GetModel writes the title and items back, and
 * mass cloning builds a new page with a history of its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// One tab of a popup in the editor: its items (tables, diagrams, nested popups...) with their
    /// own undo/redo history, the selected items and the focused table.
    /// </summary>
    public class StatPageViewModel : ViewModelBase<StatPage>, ISelectable<StatPageViewModel>, IParent, IMultipleFiltersContainer, IMassCloneable, IAddTable, IUndoRedoScope
    {
        private string title;
        private bool isSelected;
        private bool wantsReceiveItem;
        private ObservableCollection<StatPageItemViewModel> statPageItems;
        private StatsTableViewModel focusedStatsTable;

        public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            // The history must be set before SetModel, because each loaded item is built with it.
            UndoRedoManager = undoRedoManager;
            SetModel(model);
            DeleleSelectedItemsCommand = new RelayCommand(DeleteSelectedItems, () => SelectedItems.Any());
            AddTableCommand = new RelayCommand<CreateTableCommandParameter>(x => AddTable(x.Columns, x.Rows));
            AddPreflopDiagramCommand = new RelayCommand(AddPreflopDiagram);
            AddNotesContainerCommand = new RelayCommand(AddNotesContainer);
            CopyCommand = new RelayCommand(() => Buffer.SetData(this));
        }

        public UndoRedoManager UndoRedoManager { get; }

        public event Action<StatPageViewModel> Selected;

        public event Action<StatPageViewModel> Unselected;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<StatPageItemViewModel> StatPageItems
        {
            get { return statPageItems; }
            set
            {
                statPageItems = value;
                RaisePropertyChanged();
            }
        }

        public List<StatPageItemViewModel> SelectedItems { get; } = new List<StatPageItemViewModel>();

        public StatsTableViewModel FocusedStatsTable
        {
            get { return focusedStatsTable; }
            set
            {
                focusedStatsTable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>Set while an item dragged over this page would be dropped into it.</summary>
        public bool WantsReceiveItem
        {
            get { return wantsReceiveItem; }
            set
            {
                wantsReceiveItem = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Equal values return early, so the events fire only on a real change; setting
                // true twice raises Selected once.
                if (isSelected == value)
                    return;
                isSelected = value;
                RaisePropertyChanged();
                if (value)
                    Selected?.Invoke(this);
                else
                    Unselected?.Invoke(this);
            }
        }

        public ICommand DeleleSelectedItemsCommand { get; }

        /// <summary>Adds a table of the given size (the editor's new-table popup, which the add dialog's Table button opens).</summary>
        public ICommand AddTableCommand { get; }

        public ICommand AddPreflopDiagramCommand { get; }

        public ICommand AddNotesContainerCommand { get; }

        /// <summary>Copies the page for the popup's PasteCommand.</summary>
        public ICommand CopyCommand { get; }

        public void Select()
        {
            IsSelected = true;
        }

        public override void SetModel(StatPage model)
        {
            // A page made with only a Name (a new tab) shows that name as its title.
            Title = model.Title ?? model.Name;
            // A new collection is built, and each loaded item is attached with this page as its
            // parent and the page's history.
            StatPageItems = new ObservableCollection<StatPageItemViewModel>();
            foreach (var item in model.Items)
                AttachItem(item.GetViewModel(UndoRedoManager, this));
        }

        public override StatPage GetModel(StatPage model)
        {
            model.Title = Title;
            // Each item writes itself into a new model through its own GetModel, in the order of
            // StatPageItems.
            model.Items = StatPageItems.Select(x => x.GetModel()).ToList();
            return model;
        }

        /// <summary>Adds the item (undoably) and selects it when asked; returns the item.</summary>
        public StatPageItemViewModel AddItem(StatPageItemViewModel item, bool select)
        {
            // The inverse is pushed before the change. Undoing calls RemoveItem, which in turn
            // pushes an AddItem for the same item, without selecting it.
            UndoRedoManager.Push<StatPageViewModel>(x => x.RemoveItem(item), this, "AddItem");
            AttachItem(item);
            if (select)
                item.IsSelected = true;
            return item;
        }

        public void RemoveItem(StatPageItemViewModel item)
        {
            // An item not on the page is ignored, so a second removal records no undo step.
            if (!StatPageItems.Contains(item))
                return;
            UndoRedoManager.Push<StatPageViewModel>(x => x.AddItem(item, false), this, "RemoveItem");
            // Deselecting before the handlers are detached lets an Unselected event still reach
            // OnItemUnselected.
            item.IsSelected = false;
            item.Selected -= OnItemSelected;
            item.Unselected -= OnItemUnselected;
            StatPageItems.Remove(item);
            if (FocusedStatsTable != null && item.Content == FocusedStatsTable)
                FocusedStatsTable = null;
        }

        private void AttachItem(StatPageItemViewModel item)
        {
            // Every attached item takes this page as its parent, whatever parent it was built
            // with.
            item.Parent = this;
            item.Selected += OnItemSelected;
            item.Unselected += OnItemUnselected;
            StatPageItems.Add(item);
        }

        public void AddTable(int columns, int rows)
        {
            var table = new StatsTable();
            // Rows are the outer loop, so cells are added row by row: 3 columns by 2 rows gives
            // (0,0),(1,0),(2,0),(0,1),(1,1),(2,1) as (column,row). Each cell gets its own copy of
            // the default padding, so editing one cell leaves the default unchanged.
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                    table.Cells.Add(new StatsTableCell { Column = column, Row = row, Padding = StatsTableCell.Default.Padding.CloneByProto() });
            var size = StatsTableViewModel.GetEstimatedTableSize(columns, rows);
            AddContent(table, size.Width, size.Height);
        }

        /// <summary>Adds a preflop diagram without a filter (one is dragged onto it), of the size last chosen for one.</summary>
        public void AddPreflopDiagram()
        {
            // The size id last chosen, taken from config, picks the diagram size, and the item is
            // a square with that size's edge.
            var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId);
            AddContent(new PreflopDiagramOptions { SizeId = size.Id }, size.Edge, size.Edge);
        }

        /// <summary>Adds a notes container: a note group of its own, whose title the properties panel sets.</summary>
        public void AddNotesContainer()
        {
            AddContent(new NotesContainer { NoteGroupTitle = "Notes" }, 200, 100);
        }

        /// <summary>Adds an item of the content at the page's top left, selected.</summary>
        private void AddContent(ProtoObject content, double width, double height)
        {
            // Width and height are rounded up to whole units: 120.2 by 80 becomes a 121 by 80
            // rectangle at (2,2).
            var item = new StatPageItem { Bounds = new IntRect(2, 2, (int)Math.Ceiling(width), (int)Math.Ceiling(height)), Content = content };
            AddItem(item.GetViewModel(UndoRedoManager, this), true);
        }

        private void DeleteSelectedItems()
        {
            // All removals share one transaction. The selection is copied first because removing
            // an item can also remove it from SelectedItems while that list is being enumerated.
            using (new UndoTransaction(UndoRedoManager, "DeleteSelectedItems"))
                SelectedItems.ToList().ForEach(RemoveItem);
        }

        private void OnItemSelected(StatPageItemViewModel item)
        {
            // AddIfNotContains keeps each item only once. Selecting a table item makes that table
            // the focused one, and selecting any other item keeps the current focus.
            SelectedItems.AddIfNotContains(item);
            if (item.Content is StatsTableViewModel table)
                FocusedStatsTable = table;
        }

        private void OnItemUnselected(StatPageItemViewModel item)
        {
            SelectedItems.Remove(item);
            if (FocusedStatsTable != null && item.Content == FocusedStatsTable)
                FocusedStatsTable = null;
        }

        /// <summary>The items of this page and of the pages of popups nested in it.</summary>
        public IEnumerable<StatPageItemViewModel> GetAllItems()
        {
            // Depth first: each item comes before the items of the pages of a popup nested in it,
            // at every level.
            foreach (var item in StatPageItems)
            {
                yield return item;
                if (item.Content is PopupViewModel popup)
                    foreach (var nested in popup.StatPages.SelectMany(x => x.GetAllItems()))
                        yield return nested;
            }
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPageItems;
        }

        public IEnumerable<int> GetFilterIds()
        {
            // Ids from filter containers (direct ones, those in nested popups and those in table
            // cells) come first, followed by ids reported by items whose content lists its own
            // filters; duplicates are kept.
            return GetAllFilterContainers().Select(x => x.FilterId)
                .Concat(StatPageItems.Select(x => x.Content).OfType<IMultipleFiltersContainer>().SelectMany(x => x.GetFilterIds()));
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            // Only the direct contents of table cells are checked here, while nested popups are
            // searched through their own GetAllFilterContainers.
            foreach (var item in StatPageItems)
            {
                if (item.Content is IFilterContainer container)
                    yield return container;
                if (item.Content is PopupViewModel popup)
                    foreach (var nested in popup.GetAllFilterContainers())
                        yield return nested;
                if (item.Content is StatsTableViewModel table)
                    foreach (var cellContainer in table.Cells.Select(x => x.Content).OfType<IFilterContainer>())
                        yield return cellContainer;
            }
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The copy gets a new, empty undo history, so its edits and the source page's stay
            // separate; only the title is copied directly.
            var newPage = new StatPageViewModel(new StatPage { Title = Title }, new UndoRedoManager(), parent);
            // Items are cloned with the new page as their parent and attached directly rather than
            // through AddItem, so the new history records nothing. The shared helper clones a
            // filter used by several items only once.
            StatPageItems.Select(x => x.MassClone(dialogResult, newPage, massCloneHelper)).Cast<StatPageItemViewModel>().ForEach(x => newPage.AttachItem(x));
            return newPage;
        }
    }
}
