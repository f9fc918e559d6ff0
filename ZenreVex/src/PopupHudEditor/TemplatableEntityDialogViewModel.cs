/*
 * Backs a dialog where the user either edits a custom value of T or picks one of the stored
 * Template<T> records, and reports the choice to an observer. Templates come from the repository
 * registered in Workflow and are wrapped in a list view model. Selecting in that list, or editing
 * the custom entity, updates SelectedObject, and ApplySelectionCommand sends whichever of the two
 * it holds. Values passed to the observer are CloneByProto copies, not the dialog's own models.
 * Saving creates a template through the factory and puts it at the top of the list; deleting
 * removes it from repository and list.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZenreVex.Database;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// T must be a reference type, and TViewModel must wrap a T and raise Changed, which the dialog
    /// uses to push custom edits to the observer at once.
    /// </summary>
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject,
        IMouseClickOnItemObserver where T : class where TViewModel : ViewModelBase<T>, IHasChangedEvent<TViewModel>
    {
        public readonly ITemplatedEntityDialogObserver<T> DialogObserver;
        private readonly Func<T, TViewModel> viewModelCtor;
        protected readonly Factory<Template<T>> Factory;
        public Repository<Template<T>> Repository;

        /// <summary>
        /// The dialog over the stored templates of T (Repository&lt;Template&lt;T&gt;&gt; from the
        /// Workflow); the observer is told which value the user applies.
        /// </summary>
        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<T> dialogObserver, Func<T, TViewModel> viewModelCtor)
        {
            DialogObserver = dialogObserver;
            this.viewModelCtor = viewModelCtor;
            Repository = Workflow.Get<Repository<Template<T>>>();
            Factory = new Factory<Template<T>>(Repository);
            // The list starts from a ToList snapshot of the repository's objects. Each template is
            // wrapped using the same viewModelCtor that builds the custom entity.
            Templates = new ListViewModel<Template<T>, TemplateViewModel<T, TViewModel>>(Repository.ListObjects.ToList(), null,
                x => new TemplateViewModel<T, TViewModel>(x, viewModelCtor));
            // Null selections are ignored, so SelectedObject keeps its previous value when the
            // list selection is cleared.
            Templates.SelectedItemChanged += x =>
            {
                if (x != null)
                    OnTemplateSelected(x);
            };
            SetCommands();
        }

        public TViewModel CustomEntity
        {
            get => customEntity;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the same instance again does nothing, so OnCustomEntityChanged is not
                // attached twice to one entity.
                if (!ReferenceEquals(customEntity, value))
                {
                    customEntity = value;

                    customEntity.Changed += OnCustomEntityChanged;
                    RaisePropertyChanged();
                }
            }
        }

        public ListViewModel<Template<T>, TemplateViewModel<T, TViewModel>> Templates
        {
            get => templates;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                templates = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Holds either the custom TViewModel or a TemplateViewModel, and ApplySelectionCommand
        /// branches on which of the two is stored.
        /// </summary>
        public object SelectedObject
        {
            get => selectedTemplate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                selectedTemplate = value;
                RaisePropertyChanged();
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isExpanded = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SaveToTemplatesCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        public RelayCommand<TemplateViewModel<T, TViewModel>> DeleteTemplateCommand { get; set; }

        public ICommand ApplySelectionCommand { get; set; }

        /// <summary>
        /// Indicates wether the items in the templates list are currently being deleted.
        /// </summary>
        protected bool IsDeleting;

        private TViewModel customEntity;
        private ListViewModel<Template<T>, TemplateViewModel<T, TViewModel>> templates;
        private object selectedTemplate;
        private bool isExpanded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomEntityChanged(TViewModel entity)
        {
            // Every edit to the custom entity sends a clone of its model to the observer right
            // away. It also makes the custom entity the selection again, replacing any selected
            // template.
            DialogObserver.OnApplyCustomEntityExecute(entity.GetModel().CloneByProto());
            SelectedObject = CustomEntity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCommands()
        {
            CloseCommand = new RelayCommand(() => IsExpanded = false);
            // If SelectedObject is null or of another type, applying does nothing.
            ApplySelectionCommand = new RelayCommand(() =>
            {
                // if custom entity is selected
                if (SelectedObject is TViewModel viewModel)
                {
                    DialogObserver.OnApplyCustomEntityExecute(viewModel.GetModel().CloneByProto());
                }
                else if (SelectedObject is TemplateViewModel<T, TViewModel> templateViewModel)
                {
                    DialogObserver.OnApplyTemplateExecute(templateViewModel.GetModel().CloneByProto());
                }
            });
            DeleteTemplateCommand = new RelayCommand<TemplateViewModel<T, TViewModel>>(templateVm =>
            {
                // IsDeleting stays true for the duration of the repository and list removal, so
                // code reacting to those changes can tell that a delete is in progress.
                IsDeleting = true;
                var model = templateVm.GetModel();
                // The template is removed from the persistent repository first and then from the
                // visible list.
                Repository.RemoveAndDeleteObject(model);
                Templates.RemoveItem(templateVm);
                IsDeleting = false;
            });
            SaveToTemplatesCommand = new RelayCommand(OnSaveToTemplatesExecute);
        }

        /// <summary>
        /// Selects view model in <see cref="customEntity" /> if found by <see cref="obj" /> .
        /// </summary>
        /// <param name="obj">
        /// The object to select.
        /// </param>
        /// <returns>
        /// Returns <see cref="TemplatableEntityDialogViewModel{T,TViewModel}" /> for better flow control.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TemplatableEntityDialogViewModel<T, TViewModel> SetSelectedObject(object obj)
        {
            // A null argument leaves CustomEntity and the selection unchanged.
            if (obj == null) { return this; }

            if (obj is T model)
            {
                CustomEntity = viewModelCtor(model);

                SelectedObject = CustomEntity;

                return this;
            }
            else if (obj is Template<T> template)
            {
                // For a template, the custom entity is rebuilt over the template's value, and the
                // list entry is matched by Id. If no entry has that Id, SelectedItem is set to
                // null. SelectedObject is not assigned here directly.
                CustomEntity = viewModelCtor(template.Value);
                Templates.SelectedItem = Templates.Items.FirstOrDefault(x => x.Model.Id == template.Id);

                return this;
            }
            else
            {
                // Any other argument type is rejected, and the message names the type that was
                // received.
                throw new ArgumentException($"Given object should be of type {typeof(T)} or {typeof(Template<T>)} but was of type {obj.GetType()}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelectedCustomEntity(T entity)
        {
            // Unlike SetSelectedObject, this accepts only a raw T and always makes the new custom
            // entity the selection.
            CustomEntity = viewModelCtor(entity);
            SelectedObject = CustomEntity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnSaveToTemplatesExecute()
        {
            // The template wraps a clone of the custom entity's model rather than the live model.
            var template = new Template<T>(CustomEntity.GetModel().CloneByProto());

            // The factory gives the template the name "new name", and the object it returns
            // replaces the local one for the list entry.
            template = Factory.CreateObject(template, "new name");

            // The new entry is inserted at index 0 in edit mode, so it appears first in the list.
            var templateVm = new TemplateViewModel<T, TViewModel>(template, viewModelCtor)
            {
                IsInEditMode = true,
            };

            Templates.InsertItem(templateVm, 0);
        }

        public void OnMouseClickOnItem(object item)
        {
            // A click applies the clicked template at once, without changing SelectedObject. The
            // item is converted with Cast to the TemplateViewModel type.
            DialogObserver.OnApplyTemplateExecute(item.Cast<TemplateViewModel<T, TViewModel>>().GetModel().CloneByProto());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTemplateSelected(TemplateViewModel<T, TViewModel> templateVm)
        {
            SelectedObject = templateVm;
        }
    }
}
