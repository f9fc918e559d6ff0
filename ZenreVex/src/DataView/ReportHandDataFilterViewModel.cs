/*
 * Mirrors the hand part of a report filter in bindable properties: seven ranges held in
 * RangeViewModels, the action restrictions in a ReportHandDataActionFilterViewModel, and the flags
 * and choices in plain fields. SetModel loads a filter and GetModel builds a new one, copying the
 * preflop range straight from the model passed in. Each flag or choice setter raises
 * PropertyChanged and, unless a load is under way, sends the whole rebuilt filter to the observer.
 * The range view models are built with this view model as their second argument.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Edits the hand part of a report filter; each change of a flag or choice is told to the
    /// observer with the whole edited filter. The preflop range is kept from the model.
    /// </summary>
    public class ReportHandDataFilterViewModel : ViewModelBase<ReportHandDataFilter>
    {
        /// <summary>
        /// May be null; Changed then only raises PropertyChanged and reports nothing.
        /// </summary>
        private readonly IReportHandDataFilterChangedObserver observer;
        /// <summary>
        /// Set while SetModel copies a filter in. This keeps the observer from getting one filter
        /// per copied property, each built by GetModel from a mix of new and old values.
        /// </summary>
        private bool isSetting;
        private Rooms? room;
        private bool isZoom, isCap, isLimit, isPotLimit, isNoLimit, isHoldem, isOmaha;
        private bool wonHand, someonePostedBlindsOutOfQueue, isInPositionFlop, isOutOfPositionFlop;
        private bool? wentToShowdown;
        private int? distanceToFish;
        private Positions playerPositions, positionsOfFirstRaiser;

        public ReportHandDataFilterViewModel(ReportHandDataFilter model, IReportHandDataFilterChangedObserver observer) : base(model)
        {
            this.observer = observer;
        }

        /// <summary>
        /// Created anew by each SetModel call. GetModel reads all seven and the action filter view
        /// model, so it needs SetModel to have run first or it meets null references.
        /// </summary>
        public RangeViewModel FishCount { get; private set; }
        public RangeViewModel BbAmount { get; private set; }
        public RangeViewModel PlayersInHand { get; private set; }
        public RangeViewModel TableSize { get; private set; }
        public RangeViewModel InitialStacksize { get; private set; }
        public RangeViewModel MaxFishVpip { get; private set; }
        public RangeViewModel CurrentSessionLengthMinutes { get; private set; }
        public ReportHandDataActionFilterViewModel ActionFilter { get; private set; }

        public Rooms? Room { get { return room; } set { room = value; Changed(); } }
        public bool IsZoom { get { return isZoom; } set { isZoom = value; Changed(); } }
        public bool IsCap { get { return isCap; } set { isCap = value; Changed(); } }
        public bool IsLimit { get { return isLimit; } set { isLimit = value; Changed(); } }
        public bool IsPotLimit { get { return isPotLimit; } set { isPotLimit = value; Changed(); } }
        public bool IsNoLimit { get { return isNoLimit; } set { isNoLimit = value; Changed(); } }
        public bool IsHoldem { get { return isHoldem; } set { isHoldem = value; Changed(); } }
        public bool IsOmaha { get { return isOmaha; } set { isOmaha = value; Changed(); } }
        public bool WonHand { get { return wonHand; } set { wonHand = value; Changed(); } }
        public bool SomeonePostedBlindsOutOfQueue { get { return someonePostedBlindsOutOfQueue; } set { someonePostedBlindsOutOfQueue = value; Changed(); } }
        public bool IsInPositionFlop { get { return isInPositionFlop; } set { isInPositionFlop = value; Changed(); } }
        public bool IsOutOfPositionFlop { get { return isOutOfPositionFlop; } set { isOutOfPositionFlop = value; Changed(); } }
        public bool? WentToShowdown { get { return wentToShowdown; } set { wentToShowdown = value; Changed(); } }
        public int? DistanceToFish { get { return distanceToFish; } set { distanceToFish = value; Changed(); } }
        public Positions PlayerPositions { get { return playerPositions; } set { playerPositions = value; Changed(); } }
        public Positions PositionsOfFirstRaiser { get { return positionsOfFirstRaiser; } set { positionsOfFirstRaiser = value; Changed(); } }

        /// <summary>
        /// CallerMemberName fills in the calling property's name; for example, setting IsOmaha
        /// raises PropertyChanged for "IsOmaha". The parameterless GetModel comes from the base
        /// class, and the observer receives a newly built filter on every change outside a load.
        /// </summary>
        private void Changed([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
            if (!isSetting)
                observer?.OnReportHandDataFilterChanged(GetModel());
        }

        /// <summary>
        /// isSetting is raised for the whole copy and cleared only after the last property. Every
        /// setter in between still raises PropertyChanged for the bindings, but none of them calls
        /// the observer.
        /// </summary>
        public override void SetModel(ReportHandDataFilter model)
        {
            isSetting = true;
            // The range view models are built before the flags are copied, so GetModel finds them
            // in place once the copy ends.
            FishCount = new RangeViewModel(model.FishCount, this);
            BbAmount = new RangeViewModel(model.BbAmount, this);
            PlayersInHand = new RangeViewModel(model.PlayersInHand, this);
            TableSize = new RangeViewModel(model.TableSize, this);
            InitialStacksize = new RangeViewModel(model.InitialStacksize, this);
            MaxFishVpip = new RangeViewModel(model.MaxFishVpip, this);
            CurrentSessionLengthMinutes = new RangeViewModel(model.CurrentSessionLengthMinutes, this);
            // The action view model gets no observer, so editing action restrictions does not call
            // OnReportHandDataFilterChanged; those edits appear only in the next filter that
            // GetModel builds.
            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter);
            Room = model.Room;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimit = model.IsNoLimit;
            IsHoldem = model.IsHoldem;
            IsOmaha = model.IsOmaha;
            WonHand = model.WonHand;
            SomeonePostedBlindsOutOfQueue = model.SomeonePostedBlindsOutOfQueue;
            IsInPositionFlop = model.IsInPositionFlop;
            IsOutOfPositionFlop = model.IsOutOfPositionFlop;
            WentToShowdown = model.WentToShowdown;
            DistanceToFish = model.DistanceToFish;
            PlayerPositions = model.PlayerPositions;
            PositionsOfFirstRaiser = model.PositionsOfFirstRaiser;
            isSetting = false;
        }

        /// <summary>
        /// Builds a new filter on each call from the current edits. Range and action parts come
        /// from their view models' GetModel. PreflopRange is not edited here and is taken as is
        /// from the argument, which therefore must not be null.
        /// </summary>
        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            return new ReportHandDataFilter
            {
                Room = Room,
                FishCount = FishCount.GetModel(),
                BbAmount = BbAmount.GetModel(),
                PlayersInHand = PlayersInHand.GetModel(),
                TableSize = TableSize.GetModel(),
                InitialStacksize = InitialStacksize.GetModel(),
                MaxFishVpip = MaxFishVpip.GetModel(),
                CurrentSessionLengthMinutes = CurrentSessionLengthMinutes.GetModel(),
                ActionFilter = ActionFilter.GetModel(),
                IsZoom = IsZoom,
                IsCap = IsCap,
                IsLimit = IsLimit,
                IsPotLimit = IsPotLimit,
                IsNoLimit = IsNoLimit,
                IsHoldem = IsHoldem,
                IsOmaha = IsOmaha,
                WonHand = WonHand,
                SomeonePostedBlindsOutOfQueue = SomeonePostedBlindsOutOfQueue,
                IsInPositionFlop = IsInPositionFlop,
                IsOutOfPositionFlop = IsOutOfPositionFlop,
                WentToShowdown = WentToShowdown,
                DistanceToFish = DistanceToFish,
                PlayerPositions = PlayerPositions,
                PositionsOfFirstRaiser = PositionsOfFirstRaiser,
                PreflopRange = model.PreflopRange
            };
        }
    }
}
