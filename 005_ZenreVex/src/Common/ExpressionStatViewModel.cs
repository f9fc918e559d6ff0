using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a ExpressionStat's name and description.
    /// </summary>
    public class ExpressionStatViewModel : ViewModelBase<ExpressionStat>
    {
        private string name;
        private string description;

        public ExpressionStatViewModel(ExpressionStat model) : base(model)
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

        public override void SetModel(ExpressionStat model)
        {
            Name = model.Name;
            Description = model.Description;
        }

        public override ExpressionStat GetModel(ExpressionStat model)
        {
            model.Name = Name;
            model.Description = Description;
            return model;
        }
    }
}
