using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Model
{
    /// <summary>
    /// Edits a Templatable: a custom value (edited through its own view model) or the id of a
    /// saved template. Setting values through SetValuesUndoable can be undone.
    /// </summary>
    public class TemplatableViewModel<T, TViewModel> : ViewModelBase<Templatable<T>> where T : class where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> viewModelCtor;
        private readonly UndoRedoManager undoRedoManager;
        private TViewModel custom;
        private int templateId;

        public TemplatableViewModel(Templatable<T> model, Func<T, TViewModel> viewModelCtor, UndoRedoManager undoRedoManager)
            : base(model, false)
        {
            this.viewModelCtor = viewModelCtor;
            this.undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public TViewModel Custom
        {
            get { return custom; }
            set
            {
                custom = value;
                RaisePropertyChanged();
            }
        }

        public int TemplateId
        {
            get { return templateId; }
            set
            {
                templateId = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>The value in force: the template's when one is set, otherwise the custom one.</summary>
        public T GetValue()
        {
            if (TemplateId != 0)
            {
                var template = TemplateId.GetEntity<Template<T>>();
                if (template != null)
                    return template.Value;
            }
            return Custom?.GetModel();
        }

        /// <summary>Null when neither a custom value nor a template is set.</summary>
        public Templatable<T> GetModelOrNull()
        {
            var model = GetModel(new Templatable<T>());
            return model.Custom == null && model.TemplateId == 0 ? null : model;
        }

        /// <summary>Sets the custom value and the template (either may be null), undoably.</summary>
        public void SetValuesUndoable(T customValue, Template<T> template)
        {
            var buf = GetModel(new Templatable<T>()).CloneByProto();
            undoRedoManager?.Push<TemplatableViewModel<T, TViewModel>>(x => x.SetModelUndoable(buf), this, "Templatable.SetValues");
            TemplateId = template?.Id ?? 0;
            if (customValue != null)
                Custom = viewModelCtor(customValue.CloneByProto());
            else if (template != null)
                Custom = viewModelCtor(template.Value.CloneByProto());
        }

        private void SetModelUndoable(Templatable<T> model)
        {
            var buf = GetModel(new Templatable<T>()).CloneByProto();
            undoRedoManager?.Push<TemplatableViewModel<T, TViewModel>>(x => x.SetModelUndoable(buf), this, "Templatable.SetModel");
            SetModel(model);
        }

        public override void SetModel(Templatable<T> model)
        {
            TemplateId = model?.TemplateId ?? 0;
            Custom = model?.Custom != null ? viewModelCtor(model.Custom) : null;
        }

        public override Templatable<T> GetModel(Templatable<T> model)
        {
            model = model ?? new Templatable<T>();
            model.TemplateId = TemplateId;
            model.Custom = Custom?.GetModel();
            return model;
        }
    }
}
