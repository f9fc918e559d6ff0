using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// What the editor window and the editor's items know of the editor: its popups, the item
    /// shown in the properties panel, undo/redo and preview.
    /// </summary>
    public abstract class EditorViewModel : ObservableObject
    {
        private PopupViewModel rootPopup;
        private PopupViewModel selectedPopup;
        private object selectedItem;

        protected EditorViewModel()
        {
            UndoCommand = new RelayCommand(() => CurrentUndoRedoManager.Undo(), () => CurrentUndoRedoManager?.HasUndoOperations == true);
            RedoCommand = new RelayCommand(() => CurrentUndoRedoManager.Redo(), () => CurrentUndoRedoManager?.HasRedoOperations == true);
            PreviewCommand = new RelayCommand(PreviewExecute, PreviewCanExecute);
            EditFilterCommand = new RelayCommand<Filter>(x =>
            {
                if (Workflow.Get<ZenreVex.Common.IMultiEntityEditorService<Filter>>().Edit(x) != null)
                    RaisePropertyChanged(nameof(Filters));
            });
        }

        /// <summary>The popup of the profile being edited (another profile's leaves nothing selected).</summary>
        public PopupViewModel RootPopup
        {
            get { return rootPopup; }
            set
            {
                rootPopup = value;
                RaisePropertyChanged();
                SelectedPopup = value;
                SelectedItem = null;
            }
        }

        /// <summary>The popup (the root one or a nested one) the last selected item is in.</summary>
        public PopupViewModel SelectedPopup
        {
            get { return selectedPopup; }
            set
            {
                selectedPopup = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>The item whose properties the properties panel shows.</summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>The history that undo and redo act on: the selected page's.</summary>
        public UndoRedoManager CurrentUndoRedoManager => SelectedPopup?.SelectedStatPage?.UndoRedoManager;

        /// <summary>The saved filters that the filter tree offers to drag into cells (hidden ones left out).</summary>
        public List<Filter> Filters => Workflow.Get<Repository<Filter>>().ListObjects.Where(x => !x.IsHiddenInEditor).ToList();

        /// <summary>Opens the filter editor on the filter given (a new filter for null); a saved one shows in the tree.</summary>
        public ICommand EditFilterCommand { get; }

        public ICommand UndoCommand { get; }

        public ICommand RedoCommand { get; }

        public ICommand PreviewCommand { get; }

        public abstract void PreviewExecute();

        public abstract bool PreviewCanExecute();

        public void OnItemInWorkingAreaSelected(object item)
        {
            SelectedItem = item;
            var popup = ViewModelTreeHelperFindPopup(item);
            if (popup != null)
                SelectedPopup = popup;
        }

        private static PopupViewModel ViewModelTreeHelperFindPopup(object item)
        {
            return ZenreVex.Common.ViewModelTreeHelper.FindParent<PopupViewModel>(item);
        }
    }
}

namespace ZenreVex.PopupHudEditor
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using ZenreVex.Common;
    using ZenreVex.Model;
    using ZenreVex.Config;

    /// <summary>
    /// The editor of profiles of type T (HUD or popup profiles): the stored profiles, the one
    /// being edited, and saving it through the model store (Repository&lt;T&gt;).
    /// </summary>
    public abstract class EditorViewModel<T> : EditorViewModel where T : MultiEntity, IHasPopup, new()
    {
        private T profile;
        private ObservableCollection<T> profiles;

        /// <summary>The players the preview can be shown for.</summary>
        protected static PlayersRepository PlayersRepository => Workflow.Get<PlayersRepository>();

        protected EditorViewModel() : this(null)
        {
        }

        /// <summary>Opens the given profile, or else the first stored one, or else a new one.</summary>
        protected EditorViewModel(T profile)
        {
            Profiles = new ObservableCollection<T>(Workflow.Get<Repository<T>>().ListObjects);
            SaveCommand = new RelayCommand(() => Save(), () => Profile != null && RootPopup != null);
            SelectedProfile = profile ?? GetInitialProfile() ?? new T { Name = "New", Popup = new Popup() };
        }

        public ObservableCollection<T> Profiles
        {
            get { return profiles; }
            set
            {
                profiles = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>The profile being edited.</summary>
        public T Profile => profile;

        public T SelectedProfile
        {
            get { return profile; }
            set
            {
                if (ReferenceEquals(profile, value))
                    return;
                profile = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(Profile));
                OnSelectedProfileChanged(value);
            }
        }

        public System.Windows.Input.ICommand SaveCommand { get; }

        protected virtual T GetInitialProfile()
        {
            int lastId = typeof(T) == typeof(HudProfile) ? ConfigPopupHudEditor.I.LastSelectedHudProfileId
                : typeof(T) == typeof(PopupProfile) ? ConfigPopupHudEditor.I.LastSelectedPopupProfileId : 0;
            return Profiles.FirstOrDefault(x => x.Id == lastId) ?? Profiles.FirstOrDefault();
        }

        /// <summary>
        /// Shows the profile's popup for editing (a copy: the profile changes only on save). The
        /// editor is the popup's parent, so a selected item or cell reaches OnItemInWorkingAreaSelected.
        /// </summary>
        protected virtual void OnSelectedProfileChanged(T obj)
        {
            RootPopup = obj == null ? null : new PopupViewModel((obj.Popup ?? new Popup()).CloneByProto(), this) { IsRootPopup = true };
        }

        /// <summary>Writes the edited popup into the profile and stores it; returns the profile.</summary>
        public T Save()
        {
            Profile.Popup = RootPopup.GetModel(new Popup());
            MultyEntityExtensions.SaveEntity(Profile);
            if (!Profiles.Contains(Profile))
                Profiles.Add(Profile);
            return Profile;
        }
    }
}
