/*
 * View model for a popup made of stat pages shown as tabs. SetModel loads a Popup model into the
 * page collection and the display settings, and GetModel writes them back. Inserting and removing
 * tabs goes through InsertStatPage and RemoveStatPage, which push the inverse operation onto
 * TabsUndoRedoManager, so that manager must exist before any tab is added. Each page gets its own
 * UndoRedoManager. Page Selected and Unselected events feed SelectedStatPage. The IsTabsVertical
 * and IsTabsBottom flags are kept mutually exclusive and together decide TabsPlacement.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class PopupViewModel : ViewModelBase<Popup>, IParent, IMultipleFiltersContainer, IMassCloneable
    {
        /// <summary>
        /// True only while SetModel runs, so that selecting the first page during loading does not
        /// trigger a garbage collection.
        /// </summary>
        private bool inicializingValues;
        private bool isRootPopup;

        public bool IsRootPopup
        {
            get => isRootPopup;
            set => isRootPopup = value;
        }

        public override void SetModel(Popup model)
        {
            inicializingValues = true;

            StatPages = model.StatPages.ToObservableCollection(x => new StatPageViewModel(x, new UndoRedoManager(), this));
            SelectedStatPage = StatPages.FirstOrDefault();

            Background = model.Background;
            // BackgroundColorPicker must already be assigned, because it is dereferenced here.
            BackgroundColorPicker.SelectedColor = model.Background;
            IsSmallerTabs = model.IsSmallerTabsSize;
            // The order of these two setters matters. For BottomLeft, IsTabsBottom becomes true
            // and sets BottomLeft; then IsTabsVertical = false sees bottom on and leaves it. For
            // TopLeft, both become false and the placement ends as TopLeft.
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;
            inicializingValues = false;
        }

        public override Popup GetModel(Popup model)
        {
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();
            model.Background = Background;
            model.IsSmallerTabsSize = IsSmallerTabs;
            // TabsPlacement is not loaded directly in SetModel; the two tab flags keep it in sync.
            model.TabsPlacement = TabsPlacement;
            return model;
        }

        private ObservableCollection<StatPageViewModel> statPages;

        public ObservableCollection<StatPageViewModel> StatPages
        {
            get => statPages;
            set
            {
                statPages = value;
                RaisePropertyChanged("StatPages");
            }
        }

        /// <summary>
        /// Null when there are no pages.
        /// </summary>
        public StatPageViewModel FirstStatPage => StatPages.FirstOrDefault();
        private StatPageViewModel selectedStatPage;

        public StatPageViewModel SelectedStatPage
        {
            get => selectedStatPage;
            set
            {
                // A collection is requested only for a real change of page outside SetModel. It
                // runs after the change notification, so bindings update first.
                bool collectAndLog = false;

                if(!inicializingValues)
                {
                    if(value != selectedStatPage)
                    {
                        collectAndLog = true;
                    }
                }

                selectedStatPage = value;

                // Marks the new page as selected so the page and this property agree. Null clears
                // the property but does not unselect the previously selected page.
                if(value != null && !value.IsSelected)
                {
                    value.IsSelected = true;
                }

                RaisePropertyChanged("SelectedStatPage");

                if(collectAndLog)
                {
                    GCHelper.CollectAndLog();
                }
            }
        }

        private PopupTabsPlacement tabsPlacement;

        public PopupTabsPlacement TabsPlacement
        {
            get => tabsPlacement;
            set
            {
                tabsPlacement = value;
                RaisePropertyChanged("TabsPlacement");
            }
        }

        private bool isSmallerTabs;

        public bool IsSmallerTabs
        {
            get => isSmallerTabs;
            set
            {
                isSmallerTabs = value;
                RaisePropertyChanged("IsSmallerTabs");
            }
        }

        private string background;

        public string Background
        {
            get => background;
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        private ColorPickerViewModel backgroundColorPicker;

        public ColorPickerViewModel BackgroundColorPicker
        {
            get => backgroundColorPicker;
            set
            {
                backgroundColorPicker = value;
                RaisePropertyChanged("BackgroundColorPicker");
            }
        }

        private bool isTabsVertical;

        public bool IsTabsVertical
        {
            get => isTabsVertical;
            // Setting true forces bottom off and sets LeftTop. Setting false falls back to TopLeft
            // only when bottom is also off, so clearing vertical while bottom is on keeps
            // BottomLeft.
            set
            {
                isTabsVertical = value;

                if(value)
                {
                    IsTabsBottom = false;
                    TabsPlacement = PopupTabsPlacement.LeftTop;
                }

                if(!value && !IsTabsBottom)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsVertical");
            }
        }

        private bool isTabsBottom;

        public bool IsTabsBottom
        {
            get => isTabsBottom;
            // Mirror of IsTabsVertical: true forces vertical off and sets BottomLeft; false falls
            // back to TopLeft only if vertical is off too.
            set
            {
                isTabsBottom = value;

                if(value)
                {
                    IsTabsVertical = false;
                    TabsPlacement = PopupTabsPlacement.BottomLeft;
                }

                if(!value && !IsTabsVertical)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsBottom");
            }
        }

        public ICommand AddNewTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> RemoveTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> PasteCommand { get; set; }

        /// <summary>
        /// A new command is built on each get. It can run only for a page with at least one filter
        /// id; zeros count for this check, but they are removed from the list given to the dialog.
        /// </summary>
        public RelayCommand<StatPageViewModel> MassClonePageCommand
        {
            get
            {
                return new RelayCommand<StatPageViewModel>(a =>
                {
                    var filterIds = a.GetFilterIds().NotEqual(0).Distinct().ToList();

                    var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(filterIds);

                    // A null dialog result means nothing is cloned.
                    if(dialogResult != null)
                    {
                        var massCloneHelper = new MassCloneHelper();

                        // Only the title is copied into a fresh StatPage. Each item is cloned into
                        // it with one shared MassCloneHelper, and the result is appended as the
                        // last tab.
                        var newStatPage = new StatPageViewModel(new StatPage { Title = a.Title }, new UndoRedoManager(), this);
                        newStatPage.IsSelected = true;

                        a.StatPageItems.Select(x => x.MassClone(dialogResult, newStatPage, massCloneHelper)).Cast<StatPageItemViewModel>().ForEach(x => newStatPage.AddItem(x, true));
                        AddStatPage(newStatPage);
                    }
                }, x => x != null && x.GetFilterIds().Any());
            }
        }

        public ICommand TabsUndoCommand
        {
            // Both undo and redo commands delegate to the shared tab manager, so they cover only
            // adding, inserting and removing tabs, not edits inside a page.
            get { return new RelayCommand(TabsUndoRedoManager.Undo, () => TabsUndoRedoManager.HasUndoOperations); }
        }

        public ICommand TabsRedoCommand
        {
            get { return new RelayCommand(TabsUndoRedoManager.Redo, () => TabsUndoRedoManager.HasRedoOperations); }
        }

        public UndoRedoManager TabsUndoRedoManager;

        private void AddCommands()
        {
            PasteCommand = new RelayCommand<StatPageViewModel>(x =>
            {
                // The buffered page's model is cloned, so the pasted tab is independent of the
                // buffer and can be pasted again.
                var copyItem = new StatPageViewModel(Buffer.GetData<StatPageViewModel>().GetModel().Clone(), new UndoRedoManager(), this);
                // The paste lands before the target page. With pages A, B, C, pasting on B gives
                // index 1, so the new page sits between A and B. A null or unknown target appends
                // at the end.
                var index = x != null ? StatPages.IndexOf(x) : StatPages.Count;
                if(index < 0)
                {
                    index = StatPages.Count;
                }
                InsertStatPage(index, copyItem);
            }, x => Buffer.GetData<StatPageViewModel>() != null);

            AddNewTabCommand = new RelayCommand(() =>
            {
                // The transaction groups the insert's undo entry so that the whole add is undone
                // as one step.
                using(new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
                {
                    var statPage = new StatPageViewModel(new ZenreVex.Model.StatPage
                    {
                        Name = "New tab",
                    }, new UndoRedoManager(), this);
                    AddStatPage(statPage);
                    // The page is selected only after InsertStatPage has subscribed to its events.
                    // Because of that, IsSelected is still false during the insert.
                    statPage.IsSelected = true;
                }
            });

            RemoveTabCommand = new RelayCommand<StatPageViewModel>(x =>
            {
                using(new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
                {
                    var index = StatPages.IndexOf(x);
                    if(index < 0)
                    {
                        // A page that is not in the list is ignored, and no undo entry is pushed.
                        return;
                    }
                    RemoveStatPage(x);
                    // Selection moves to a neighbour. With four pages, removing index 1 selects
                    // the page that slides into index 1. Removing index 3 selects index 2.
                    // Removing the only page selects nothing.
                    if(StatPages.Count > index)
                    {
                        StatPages[index].IsSelected = true;
                    }
                    else if(index > 0)
                    {
                        StatPages[index - 1].IsSelected = true;
                    }
                }
            });
        }

        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }

        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The undo entry is pushed before the insert. Undoing it calls RemoveStatPage, which
            // in turn records a reinsert for redo. The index must be between 0 and Count.
            TabsUndoRedoManager.Push(new UndoRedoOperation<PopupViewModel>(x => x.RemoveStatPage(statPage)), this, "InsertStatPage");
            StatPages.Insert(index, statPage);
            statPage.Selected += StatPage_Selected;
            statPage.Unselected += StatPage_Unselected;

            if(statPage.IsSelected)
            {
                SelectedStatPage = statPage;
            }

            statPage.Parent = this;
        }

        public void RemoveStatPage(StatPageViewModel statPage)
        {
            // The index is captured before removal so that undo reinserts the page at its old
            // position.
            var index = StatPages.IndexOf(statPage);
            TabsUndoRedoManager.Push(new UndoRedoOperation<PopupViewModel>(x => x.InsertStatPage(index, statPage)), this, "RemoveStatPage");
            StatPages.Remove(statPage);
            statPage.Selected -= StatPage_Selected;
            statPage.Unselected -= StatPage_Unselected;
        }

        /// <summary>
        /// Returns the margin taken by the tab strip. For TopLeft the top is 20 with smaller tabs
        /// and 35 otherwise. LeftTop reserves 50 on the left. Any other placement, such as
        /// BottomLeft, reserves 50 at the bottom. IsSmallerTabs affects only TopLeft.
        /// </summary>
        public Thickness GetNonWorkingAreaThickness()
        {
            if(TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                if(IsSmallerTabs)
                {
                    return new Thickness(2, 20, 2, 2);
                }

                return new Thickness(2, 35, 2, 2);
            }

            if(TabsPlacement == PopupTabsPlacement.LeftTop)
            {
                return new Thickness(50, 2, 2, 2);
            }

            return new Thickness(2, 2, 2, 50);
        }

        /// <summary>
        /// Any page's Unselected clears SelectedStatPage, whichever page raised it.
        /// </summary>
        private void StatPage_Unselected(StatPageViewModel obj)
        {
            SelectedStatPage = null;
        }

        private void StatPage_Selected(StatPageViewModel obj)
        {
            SelectedStatPage = obj;
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPages;
        }

        public IEnumerable<int> GetFilterIds()
        {
            // Unlike the mass-clone dialog input, this keeps duplicates and zero ids.
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // Only the stat pages are carried over: background and tab settings are not copied
            // here. Each cloned page is added through AddStatPage, so it goes onto the new popup's
            // tab undo manager.
            var newPopup = new PopupViewModel(new Popup(), parent);

            StatPages.ForEach(x => newPopup.AddStatPage((StatPageViewModel)x.MassClone(dialogResult, newPopup, massCloneHelper)));

            return newPopup;
        }
    }
}
