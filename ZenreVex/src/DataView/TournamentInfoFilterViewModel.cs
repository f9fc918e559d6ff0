/*
 * Wraps a tournament filter for editing. SetModel builds a RangeViewModel for each of the four
 * ranges and copies the bounty flag and room; GetModel assembles a new filter from the current
 * values. Setting HasBounty or Room raises PropertyChanged and, outside SetModel, hands the whole
 * rebuilt filter to the observer.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Edits the tournament part of a report filter; a change of the bounty flag or the room is
    /// told to the observer with the whole edited filter.
    /// </summary>
    public class TournamentInfoFilterViewModel : ViewModelBase<TournamentInfoFilter>
    {
        private readonly ITournamentFilterChangedObserver observer;
        /// <summary>
        /// True only while SetModel runs, so loading a model is not reported to the observer as a
        /// user edit.
        /// </summary>
        private bool isSetting;
        private bool hasBounty;
        private Rooms? room;

        public TournamentInfoFilterViewModel(TournamentInfoFilter model, ITournamentFilterChangedObserver observer) : base(model)
        {
            this.observer = observer;
        }

        public RangeViewModel BuyIn { get; private set; }
        public RangeViewModel InitialStacksizeInBb { get; private set; }
        public RangeViewModel TableSize { get; private set; }
        public RangeViewModel TotalPlayers { get; private set; }

        public bool HasBounty { get { return hasBounty; } set { hasBounty = value; Changed(); } }
        public Rooms? Room { get { return room; } set { room = value; Changed(); } }

        /// <summary>
        /// CallerMemberName fills in the name of the calling setter, e.g. "Room", so each setter
        /// raises its own property.
        /// </summary>
        private void Changed([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
            if (!isSetting)
                observer?.OnTournamentFilterChanged(GetModel());
        }

        public override void SetModel(TournamentInfoFilter model)
        {
            // Must be set before HasBounty and Room are assigned below, because their setters call
            // Changed. Without it, each load would notify the observer twice, the first time with
            // the new bounty flag and the old room.
            isSetting = true;
            BuyIn = new RangeViewModel(model.BuyIn, this);
            InitialStacksizeInBb = new RangeViewModel(model.InitialStacksizeInBb, this);
            TableSize = new RangeViewModel(model.TableSize, this);
            TotalPlayers = new RangeViewModel(model.TotalPlayers, this);
            RaisePropertyChanged(nameof(BuyIn));
            RaisePropertyChanged(nameof(InitialStacksizeInBb));
            RaisePropertyChanged(nameof(TableSize));
            RaisePropertyChanged(nameof(TotalPlayers));
            HasBounty = model.HasBounty;
            Room = model.Room;
            isSetting = false;
        }

        public override TournamentInfoFilter GetModel(TournamentInfoFilter model)
        {
            // The model argument is not read. Each call returns a new filter built from the
            // current view-model values.
            return new TournamentInfoFilter
            {
                BuyIn = BuyIn.GetModel(),
                InitialStacksizeInBb = InitialStacksizeInBb.GetModel(),
                TableSize = TableSize.GetModel(),
                TotalPlayers = TotalPlayers.GetModel(),
                HasBounty = HasBounty,
                Room = Room
            };
        }
    }
}
