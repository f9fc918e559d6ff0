/*
 * Mirrors a GameType model as bindable flags and two range view models for editing in the UI.
 * SetModel copies the model's values in through the property setters, and GetModel writes the
 * edited values back onto a model the caller supplies and returns it. Setting any of the four
 * limit flags to true clears the other three, and cash and tourney clear each other in the same
 * way. Setting a flag to false never changes another flag, and zoom and cap stand alone. Each
 * setter raises its own change notification.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        /// <summary>
        /// Backing fields for the four limit options. Writes go only through the setters, so at
        /// most one of the four can be true.
        /// </summary>
        private bool isNoLimit;
        private bool isLimit;
        private bool isPotLimit;
        private bool isNoLimitOrPotLimit;
        /// <summary>
        /// Cash and tourney exclude each other. Zoom and cap have no link to any other flag.
        /// </summary>
        private bool isCash;
        private bool isTourney;
        private bool isZoom;
        private bool isCap;
        /// <summary>
        /// SetModel replaces both of these with fresh instances. They are null until SetModel has
        /// run.
        /// </summary>
        private RangeViewModel playersInHandRange;
        private RangeViewModel bbAmountRange;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GameTypeViewModel(GameType model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void SetModel(GameType model)
        {
            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;

            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;

            IsCap = model.IsCap;
            // Only the players range gets IsRightInfinityPossible set to false. The BB amount
            // range keeps the RangeViewModel default.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange)
            {
                IsRightInfinityPossible = false
            };
            BBAmountRange = new RangeViewModel(model.BBAmountRange);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override GameType GetModel(GameType model)
        {
            // The caller's instance is changed in place and the same instance is returned. A new
            // GameType is not created.
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsNoLimit = IsNoLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            // This needs both range view models to exist. If SetModel has not run,
            // PlayersInHandRange is null and this line throws.
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.BBAmountRange = BBAmountRange.GetModel();
            // This is written directly onto the model, so none of this class's exclusion logic
            // runs here.
            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;

            return model;
        }

        public bool IsNoLimit
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isNoLimit; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isNoLimit = value;
                // Each sibling is set to false, which skips its own clearing branch, so the calls
                // do not recurse any further. Every sibling still raises its own notification.
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                // This is raised after the siblings are cleared, so listeners hear about them
                // first. For example, when IsNoLimit is set to true, IsPotLimit, IsLimit and
                // IsNoLimitOrPotLimit are notified before IsNoLimit.
                RaisePropertyChanged("IsNoLimit");
            }
        }

        public bool IsLimit
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isLimit; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isLimit = value;
                // This follows the same exclusion and notification order as IsNoLimit.
                if (value)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged("IsLimit");
            }
        }

        public bool IsPotLimit
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isPotLimit; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isPotLimit = value;
                // This follows the same exclusion and notification order as IsNoLimit.
                if (value)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
                RaisePropertyChanged("IsPotLimit");
            }
        }

        public bool IsCash
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isCash; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isCash = value;
                // Setting this to true clears IsTourney, which notifies before IsCash does.
                // Setting it to false leaves IsTourney unchanged, so both flags can be false.
                if (value) IsTourney = false;
                RaisePropertyChanged("IsCash");
            }
        }

        public bool IsTourney
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isTourney; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isTourney = value;
                // This mirrors IsCash: setting it to true clears IsCash, and setting it to false
                // leaves IsCash as it was.
                if (value) IsCash = false;
                RaisePropertyChanged("IsTourney");
            }
        }

        public bool IsZoom
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isZoom; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }

        public bool IsCap
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isCap; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isCap = value;
                RaisePropertyChanged("IsCap");
            }
        }

        public RangeViewModel PlayersInHandRange
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return playersInHandRange; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }

        public RangeViewModel BBAmountRange
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return bbAmountRange; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                bbAmountRange = value;
                RaisePropertyChanged("BBAmountRange");
            }
        }

        public bool IsNoLimitOrPotLimit
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return isNoLimitOrPotLimit; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                isNoLimitOrPotLimit = value;
                // The combined option is treated as a fourth exclusive choice, so it clears the
                // three single limit flags rather than setting NoLimit and PotLimit together.
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimit = false;
                }

                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }
    }
}
