using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits an entity's name and description (a badge, an expression stat, a filter).
    /// </summary>
    public class NamedEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        private string name;
        private string description;

        public NamedEntityViewModel(T model) : base(model)
        {
        }

        /// <summary>For a view model that sets its own parts up before SetModel.</summary>
        protected NamedEntityViewModel(T model, bool setModel) : base(model, setModel)
        {
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public override void SetModel(T model)
        {
            Name = model.Name;
            Description = model.Description;
        }

        public override T GetModel(T model)
        {
            model.Name = Name;
            model.Description = Description;
            return model;
        }
    }
}
