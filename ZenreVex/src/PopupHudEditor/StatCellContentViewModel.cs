/*
 * Base view model for a cell that shows one stored entity's statistic. The constructor loads the
 * model through SetModel. GetModel writes the entity id, font and alignment back into a given
 * model, so a round trip keeps both the entity and the layout. The entity itself is looked up from
 * the id every time Entity is read.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing one stored entity's statistic: the entity, its font and its alignment.
    /// </summary>
    public abstract class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IMultiEntityContainer<T>, IHasTemplatableFontOptionsViewModel, IHasAlignment
        where T : MultiEntity
    {
        /// <summary>
        /// Kept for subclasses; the setters in this class change state without recording undo
        /// steps.
        /// </summary>
        protected readonly UndoRedoManager UndoRedoManager;
        private int entityId;
        private FontOptionsViewModel fontOptions;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;

        protected StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public int EntityId
        {
            get { return entityId; }
            set
            {
                entityId = value;
                RaisePropertyChanged();
                // Entity is derived from the id, so its change is raised as well, and bound views
                // look the entity up again.
                RaisePropertyChanged(nameof(Entity));
            }
        }

        public T Entity => EntityId.GetEntity<T>();

        public FontOptionsViewModel FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged();
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged();
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(StatCellContent<T> model)
        {
            EntityId = model.EntityId;
            // A model with no font options gets a view model built from FontOptions.Default, so
            // FontOptions is set after loading even then.
            FontOptions = new FontOptionsViewModel(model.FontOptions ?? ZenreVex.Common.FontOptions.Default);
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
        }

        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            // The model's current font options, possibly null, go to the font view model, which
            // returns the options to store.
            model.FontOptions = FontOptions.GetModel(model.FontOptions);
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            return model;
        }
    }
}
