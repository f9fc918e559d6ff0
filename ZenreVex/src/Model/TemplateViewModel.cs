/*
 * Wraps a Template<T> for display and editing. The constructor keeps a factory that turns a T into
 * its view model, then SetModel copies the template's name and value into Name and Value. Edits
 * reach a template only when GetModel writes them back into the instance it is given.
 */
using System;
using Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved template in the templates list: its name (renamed in place) and its value.
    /// </summary>
    public class TemplateViewModel<T, TViewModel> : ViewModelBase<Template<T>> where T : class where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> viewModelCtor;
        private string name;
        private bool isInEditMode;
        private TViewModel value;

        public TemplateViewModel(Template<T> model, Func<T, TViewModel> viewModelCtor) : base(model, false)
        {
            // Must be assigned before the SetModel call below, because SetModel calls this
            // factory.
            this.viewModelCtor = viewModelCtor;
            SetModel(model);
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged();
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged();
            }
        }

        public TViewModel Value
        {
            get { return value; }
            set
            {
                this.value = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(Template<T> model)
        {
            Name = model.Name;
            // A template without a value leaves Value null and does not call the factory with
            // null.
            Value = model.Value != null ? viewModelCtor(model.Value) : null;
        }

        public override Template<T> GetModel(Template<T> model)
        {
            model.Name = Name;
            // A null Value writes null back, matching the SetModel case.
            model.Value = Value?.GetModel();
            return model;
        }
    }
}
