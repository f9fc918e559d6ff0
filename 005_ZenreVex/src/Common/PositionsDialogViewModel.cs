using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a set of positions (None: any position).
    /// </summary>
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        private Positions positions;

        public PositionsDialogViewModel(Positions model) : base(model)
        {
        }

        public Positions Positions
        {
            get { return positions; }
            set
            {
                positions = value;
                RaisePropertyChanged("Positions");
            }
        }

        public override void SetModel(Positions model)
        {
            Positions = model;
        }

        public override Positions GetModel(Positions model)
        {
            return Positions;
        }
    }
}
