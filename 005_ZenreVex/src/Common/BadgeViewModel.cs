using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a Badge's name and description.
    /// </summary>
    public class BadgeViewModel : ViewModelBase<Badge>
    {
        private string name;
        private string description;

        public BadgeViewModel(Badge model) : base(model)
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

        public override void SetModel(Badge model)
        {
            Name = model.Name;
            Description = model.Description;
        }

        public override Badge GetModel(Badge model)
        {
            model.Name = Name;
            model.Description = Description;
            return model;
        }
    }
}
