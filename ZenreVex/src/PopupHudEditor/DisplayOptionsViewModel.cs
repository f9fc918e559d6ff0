/*
 * Edits one DisplayOptions record through a tree of child view models: ranges, position dialogs,
 * filter lists, an opportunities filter picker and a rooms checklist. SetModel copies the record
 * into those children and only then subscribes to their change events, so building them raises no
 * Changed. GetModel writes every value back into a DisplayOptions instance passed in by the
 * caller. Each stack-size option is stored as a pair of ranges, one in big blinds and one in M,
 * where at most one differs from Range.ZeroToInf; a single editable range plus an InBB/InM flag
 * pair stands for that pair. The preflop and postflop position checkboxes and the all-streets
 * checkbox are derived flags that property setters keep in step.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model over DisplayOptions. Changed fires for edits made inside child view models;
    /// ModelUpdated fires once per SetModel.
    /// </summary>
    public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
    {
        /// <summary>
        /// Declared with new, so it hides the base class's ModelUpdated event. Only subscribers to
        /// this type's event are notified, from SetModel, after the main children are rebuilt and
        /// IsSettingModel is cleared, but before OpportunitiesRange, OpportunitiesFilterDialog and
        /// Rooms are replaced.
        /// </summary>
        public new event Action ModelUpdated;
        /// <summary>
        /// Raised with no arguments by RangePropertyChanged and FilterCollectionChanged. Those are
        /// the only places in this class that raise it, so setting a bool property here does not
        /// fire Changed.
        /// </summary>
        public event Action Changed;
        /// <summary>
        /// True from the start of SetModel until just before ModelUpdated fires. Nothing in this
        /// class reads it.
        /// </summary>
        public bool IsSettingModel;

        public DisplayOptionsViewModel(DisplayOptions model) : base(model)
        {
        }

        /// <summary>
        /// Replaces every child view model with new instances built from the model, copies the
        /// flags, then hooks change handlers onto the new children. Each call creates fresh
        /// children, so handlers stay attached only to objects this class still holds.
        /// </summary>
        public override void SetModel(DisplayOptions model)
        {
            IsSettingModel = true;

            // The player-count range is paired with DisplayOptions.Default's range instead of
            // ZeroToInf, and its right bound cannot be infinite.
            PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange) { IsRightInfinityPossible = false };
            BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
            AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);

            // Chooses the unit of the single editable range. If the M range is unrestricted, the
            // BB range is loaded and the BB flag is set; otherwise the M range wins. For example,
            // M = ZeroToInf and BB = 10..30 gives StacksizeRange 10..30 with IsStacksizeInBB true.
            // Only the chosen flag is assigned here; the other keeps its current value. GetModel
            // relies on this pairing to write the range back to the right field.
            if (model.InitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);

                IsStacksizeInBB = true;
            }
            else
            {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);

                IsStacksizeInM = true;
            }
            // Same M-first choice for the effective initial stack size. If both stored ranges are
            // ZeroToInf, the BB branch is taken, with an unrestricted range.
            if (model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);

                IsInitialEffStacksizeInBB = true;
            }
            else
            {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInM = true;
            }

            // Same M-first choice for the effective stack versus hero.
            if (model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf))
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
                IsEffStackVsHeroInBB = true;
            }
            else
            {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
                IsEffStackVsHeroInM = true;
            }

            // Same M-first choice for hero's own initial stack.
            if (model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf))
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);

                IsHerosStacksizeInBB = true;
            }
            else
            {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);

                IsHerosStacksizeInM = true;
            }

            // Same M-first choice for the effective stack among the next players.
            if (model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf))
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);

                IsEffStackAmongNextPlayersInBB = true;
            }
            else
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);

                IsEffStackAmongNextPlayersInM = true;
            }

            // Unlike the paired ranges above, this option keeps one range plus an explicit unit
            // flag in the model, so the M flag is just the negation of the BB flag.
            EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
            IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
            IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;

            // Same single-range-plus-flag scheme; here the M flag is derived straight from the
            // model instead of from the property just set.
            EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
            IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
            IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;

            HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);

            IsZoom = model.IsZoom;
            IsNotPacific = model.IsNotPacific;

            ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);

            PlayersPositions = new PositionsDialogViewModel(model.Position);
            HerosPositions = new PositionsDialogViewModel(model.HerosPosition);

            IsReg = model.IsReg;
            IsFish = model.IsFish;

            ShowOnPreflop = model.ShowOnPreflop;
            ShowOnFlop = model.ShowOnFlop;

            ShowOnTurn = model.ShowOnTurn;
            ShowOnRiver = model.ShowOnRiver;

            // The after-hero flag is set before the before-hero flag. Each setter runs
            // UpdatePositionsPreflopVariables, so IsActsOnPreflopDoesntMatter is settled once both
            // values are in.
            IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
            IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;

            // In-position is set before out-of-position. Each setter recalculates
            // IsPositionPostlopDoesntMatter through UpdatePositionsPostflopVariables.
            IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
            IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;

            // Clamped into 2..10 right after creation. A stored 1..12, for example, is shown as
            // 2..10. The clamp runs before handlers are attached, so it does not raise Changed,
            // and GetModel saves the clamped values.
            PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange) { IsRightInfinityPossible = false };
            if (PlayersLeftInHandRange.Left < 2.0)
                PlayersLeftInHandRange.Left = 2.0;
            if (PlayersLeftInHandRange.Right > 10.0)
                PlayersLeftInHandRange.Right = 10.0;
            HideIfPlayerFolded = model.HideWhenPlayerFolded;

            // The model holds filter ids; GetEntities turns them into Filter entities for the two
            // list view models. GetModel maps them back to ids.
            IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Filter>().ToList());
            ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Filter>().ToList());
            IsExcludingFiltersOr = model.IsExcludingFiltersOR;
            IsIncludingFiltersOr = model.IsIncludingFiltersOR;

            IsPlayerDid3bet = model.IsPlayerDid3bet;
            IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
            IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
            IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;

            IsHuOnFlop = model.IsHuOnFlop;

            #region setting handlers

            // Cleared before ModelUpdated is invoked, so subscribers to that event see
            // IsSettingModel as false.
            IsSettingModel = false;
            // Raised after the main children exist but before handlers are attached and before the
            // opportunities and rooms children below are rebuilt.
            ModelUpdated?.Invoke();
            // Subscribing only now keeps the property changes made while building and clamping the
            // children from firing Changed. Any property change on these children, including the
            // two positions dialogs despite the handler's name, invokes Changed.
            PlayersInHandRange.PropertyChanged += RangePropertyChanged;
            BigBlindRange.PropertyChanged += RangePropertyChanged;
            AnteRange.PropertyChanged += RangePropertyChanged;
            ChipsumRange.PropertyChanged += RangePropertyChanged;
            PlayersPositions.PropertyChanged += RangePropertyChanged;
            HerosPositions.PropertyChanged += RangePropertyChanged;
            HandsRange.PropertyChanged += RangePropertyChanged;
            PlayersLeftInHandRange.PropertyChanged += RangePropertyChanged;
            StacksizeRange.PropertyChanged += RangePropertyChanged;
            HerosStacksizeRange.PropertyChanged += RangePropertyChanged;
            EffStackVsHeroRange.PropertyChanged += RangePropertyChanged;
            EffStacksizeRange.PropertyChanged += RangePropertyChanged;
            EffStackOnFirstActionAmongVpipedRange.PropertyChanged += RangePropertyChanged;
            EffStackOnFirstActionRange.PropertyChanged += RangePropertyChanged;
            EffStackAmongNextPlayersRange.PropertyChanged += RangePropertyChanged;
            // Adding, removing or resetting entries in either filter list also raises Changed.
            IncludingFilters.Items.CollectionChanged += FilterCollectionChanged;
            ExcludingFilters.Items.CollectionChanged += FilterCollectionChanged;
            #endregion

            // These members are set after ModelUpdated has already fired.
            IsIgnored = model.IsIgnored;
            // The opportunities range gets its handler right after creation, since it is built
            // after the main subscription block.
            OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
            OpportunitiesRange.PropertyChanged += RangePropertyChanged;
            // A saved filter is loaded only when its id is non-zero and
            // IsOpportunityFilterIdSetManually is set; otherwise the picker starts with no value,
            // which isNoValueOptionPossible allows. GetModel writes the flag as id != 0, so a
            // saved pick reloads on the next SetModel.
            OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>(
                model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually
                    ? model.OpportuniesFilterId.GetEntity<Filter>()
                    : null, isNoValueOptionPossible: true);
            OpportunitiesFilterDialog.PropertyChanged += RangePropertyChanged;

            // A null room list in the model means every supported room is checked. In both
            // branches the label reads Properties.Common.All when all supported rooms are checked;
            // otherwise it lists their abbreviations separated by spaces. The Rooms checklist gets
            // no change handler in this method, so toggling a room does not raise Changed from
            // here.
            if (model.Rooms == null)
                Rooms = new CheckableListViewModel<Rooms>(RoomsHelper.AllSupportedRooms, RoomsHelper.AllSupportedRooms,
                    (r) => r.Count == RoomsHelper.AllSupportedRooms.Count
                        ? Properties.Common.All
                        : r.AggregateToStr((y) => y.ToAbbr(), " "), true);
            else
                Rooms = new CheckableListViewModel<Rooms>(model.Rooms, RoomsHelper.AllSupportedRooms,
                    (r) => r.Count == RoomsHelper.AllSupportedRooms.Count
                        ? Properties.Common.All
                        : r.AggregateToStr((y) => y.ToAbbr(), " "), true);
        }

        /// <summary>
        /// Writes the edited state into the model the caller supplies and returns that same
        /// instance. Fields this view model does not manage are left as they were.
        /// </summary>
        public override DisplayOptions GetModel(DisplayOptions model)
        {
            // Both unit variants are reset to ZeroToInf first, so at most one of them carries a
            // restriction afterwards. That keeps the M-first rule in SetModel able to tell which
            // unit was meant.
            model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;

            // An unrestricted range stays stored as ZeroToInf in both fields whatever the unit
            // flag says. A restricted one goes to the field for the selected unit; for example
            // 5..15 with the BB flag false lands in EffInitialStackAmongNextPlayersInM.
            if (!EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsEffStackAmongNextPlayersInBB)
                    model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
                else
                    model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
            }

            // Saved as a range plus the BB flag; the M flag is not written, because SetModel
            // rebuilds it as the negation.
            model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
            model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;

            model.EffStackOnFirstActionAmongVpipedRange =
                EffStackOnFirstActionAmongVpipedRange.GetModel();
            model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

            // The picker's id is written as is. A zero id means no filter and also clears the
            // manual flag, so SetModel ignores any id on the next load.
            model.Opportunities = OpportunitiesRange.GetModel();
            model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
            model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

            model.IsReg = IsReg;

            model.IsHuOnFlop = IsHuOnFlop;

            model.IsNotPacific = IsNotPacific;

            model.IsPlayerDid3bet = IsPlayerDid3bet;
            model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
            model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
            model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;

            model.IsZoom = IsZoom;

            // Saves the range as currently edited, including the 2..10 clamp applied in SetModel.
            model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();

            model.ShowOnFlop = ShowOnFlop;
            model.ShowOnPreflop = ShowOnPreflop;
            model.ShowOnTurn = ShowOnTurn;
            model.ShowOnRiver = ShowOnRiver;

            model.IsIgnored = IsIgnored;

            // Same reset-then-write pairing as above for the player's initial stack size in BB or
            // M.
            model.InitialStacksizeInBBRange = Range.ZeroToInf;
            model.InitialStacksizeInMRange = Range.ZeroToInf;

            if (!StacksizeRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsStacksizeInBB)
                    model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
                else
                    model.InitialStacksizeInMRange = StacksizeRange.GetModel();
            }

            // Same pairing for hero's initial stack size.
            model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            model.HerosInitialStacksizeInMRange = Range.ZeroToInf;

            if (!HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsHerosStacksizeInBB)
                    model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
                else
                    model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
            }

            // Only filter ids are kept in the model; the Filter entities exist only in the list
            // view models.
            model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
            model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();

            model.IsExcludingFiltersOR = IsExcludingFiltersOr;
            model.IsIncludingFiltersOR = IsIncludingFiltersOr;

            model.HandsRange = HandsRange.GetModel();

            // The postflop checkboxes map to the model's unqualified in/out-of-position fields;
            // the preflop ones map to the *Preflop fields. This mirrors the reads in SetModel.
            model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
            model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;

            model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
            model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;

            model.IsFish = IsFish;

            model.InitialPlayersRange = PlayersInHandRange.GetModel();
            model.BBRange = BigBlindRange.GetModel();
            model.Ante = AnteRange.GetModel();

            model.Chipsum = ChipsumRange.GetModel();

            model.HideWhenPlayerFolded = HideIfPlayerFolded;

            model.Position = PlayersPositions.GetModel();
            model.HerosPosition = HerosPositions.GetModel();

            // Same reset-then-write pairing for the effective stack versus hero.
            model.EffInitialStackVsHeroInM = Range.ZeroToInf;
            model.EffInitialStackVsHeroInBB = Range.ZeroToInf;

            if (!EffStackVsHeroRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsEffStackVsHeroInBB)
                    model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
                else
                    model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
            }

            // Same pairing for the effective initial stack size, chosen by
            // IsInitialEffStacksizeInBB.
            model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
            model.EffInitialStacksizeInMRange = Range.ZeroToInf;

            if (!EffStacksizeRange.GetModel().Equals(Range.ZeroToInf))
            {
                if (IsInitialEffStacksizeInBB)
                    model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
                else
                    model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
            }

            // Both "all rooms checked" and "no rooms checked" are saved as null, which SetModel
            // reads back as all supported rooms. For example, if three rooms are supported,
            // checking three or zero stores null, while checking one stores a one-element list.
            var r = Rooms.GetModel();
            model.Rooms = r.Count == RoomsHelper.AllSupportedRooms.Count || r.Count == 0 ? null : r;

            return model;
        }

        #region properties

        RangeViewModel playersInHandRange;
        public RangeViewModel PlayersInHandRange
        {
            get { return playersInHandRange; }
            set
            {
                playersInHandRange = value;
                RaisePropertyChanged(nameof(PlayersInHandRange));
            }
        }

        RangeViewModel bigBlindRange;
        public RangeViewModel BigBlindRange
        {
            get { return bigBlindRange; }
            set
            {
                bigBlindRange = value;
                RaisePropertyChanged(nameof(BigBlindRange));
            }
        }

        RangeViewModel anteRange;
        public RangeViewModel AnteRange
        {
            get { return anteRange; }
            set
            {
                anteRange = value;
                RaisePropertyChanged(nameof(AnteRange));
            }
        }

        /// <summary>
        /// The one editable stack-size range. Whether it means big blinds or M is decided by
        /// IsStacksizeInBB when saving.
        /// </summary>
        RangeViewModel stacksizeRange;
        public RangeViewModel StacksizeRange
        {
            get { return stacksizeRange; }
            set
            {
                stacksizeRange = value;
                RaisePropertyChanged(nameof(StacksizeRange));
            }
        }

        /// <summary>
        /// SetModel sets one of this pair to true but never sets either one to false. GetModel
        /// reads only the BB flag.
        /// </summary>
        bool isStacksizeInM;
        public bool IsStacksizeInM
        {
            get { return isStacksizeInM; }
            set
            {
                isStacksizeInM = value;
                RaisePropertyChanged(nameof(IsStacksizeInM));
            }
        }

        bool isStacksizeInBB;
        public bool IsStacksizeInBB
        {
            get { return isStacksizeInBB; }
            set
            {
                isStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsStacksizeInBB));
            }
        }

        RangeViewModel effStacksizeRange;
        public RangeViewModel EffStacksizeRange
        {
            get { return effStacksizeRange; }
            set
            {
                effStacksizeRange = value;
                RaisePropertyChanged(nameof(EffStacksizeRange));
            }
        }

        bool isInitialEffStacksizeInM;
        public bool IsInitialEffStacksizeInM
        {
            get { return isInitialEffStacksizeInM; }
            set
            {
                isInitialEffStacksizeInM = value;
                RaisePropertyChanged(nameof(IsInitialEffStacksizeInM));
            }
        }

        bool isInitialEffStacksizeInBB;
        public bool IsInitialEffStacksizeInBB
        {
            get { return isInitialEffStacksizeInBB; }
            set
            {
                isInitialEffStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsInitialEffStacksizeInBB));
            }
        }

        RangeViewModel herosStacksizeRange;
        public RangeViewModel HerosStacksizeRange
        {
            get { return herosStacksizeRange; }
            set
            {
                herosStacksizeRange = value;
                RaisePropertyChanged(nameof(HerosStacksizeRange));
            }
        }

        /// <summary>
        /// Unit flag pair for HerosStacksizeRange. GetModel reads only IsHerosStacksizeInBB.
        /// </summary>
        bool isHerosStacksizeInBB;
        public bool IsHerosStacksizeInBB
        {
            get { return isHerosStacksizeInBB; }
            set
            {
                isHerosStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsHerosStacksizeInBB));
            }
        }

        bool isHerosStacksizeInM;
        public bool IsHerosStacksizeInM
        {
            get { return isHerosStacksizeInM; }
            set
            {
                isHerosStacksizeInM = value;
                RaisePropertyChanged(nameof(IsHerosStacksizeInM));
            }
        }

        RangeViewModel effStackVsHeroRange;
        public RangeViewModel EffStackVsHeroRange
        {
            get { return effStackVsHeroRange; }
            set
            {
                effStackVsHeroRange = value;
                RaisePropertyChanged(nameof(EffStackVsHeroRange));
            }
        }

        RangeViewModel effStackAmongNextPlayersRange;
        public RangeViewModel EffStackAmongNextPlayersRange
        {
            get { return effStackAmongNextPlayersRange; }
            set
            {
                effStackAmongNextPlayersRange = value;
                RaisePropertyChanged(nameof(EffStackAmongNextPlayersRange));
            }
        }

        /// <summary>
        /// Unit flag pair for EffStackAmongNextPlayersRange. GetModel reads only the BB flag.
        /// </summary>
        bool isEffStackAmongNextPlayersInBB;
        public bool IsEffStackAmongNextPlayersInBB
        {
            get { return isEffStackAmongNextPlayersInBB; }
            set
            {
                isEffStackAmongNextPlayersInBB = value;
                RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInBB));
            }
        }

        bool isEffStackAmongNextPlayersInM;
        public bool IsEffStackAmongNextPlayersInM
        {
            get { return isEffStackAmongNextPlayersInM; }
            set
            {
                isEffStackAmongNextPlayersInM = value;
                RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInM));
            }
        }

        /// <summary>
        /// Unit flag pair for EffStackVsHeroRange. GetModel reads only the BB flag.
        /// </summary>
        bool isEffStackVsHeroInBB;
        public bool IsEffStackVsHeroInBB
        {
            get { return isEffStackVsHeroInBB; }
            set
            {
                isEffStackVsHeroInBB = value;
                RaisePropertyChanged(nameof(IsEffStackVsHeroInBB));
            }
        }

        bool isEffStackVsHeroInM;
        public bool IsEffStackVsHeroInM
        {
            get { return isEffStackVsHeroInM; }
            set
            {
                isEffStackVsHeroInM = value;
                RaisePropertyChanged(nameof(IsEffStackVsHeroInM));
            }
        }

        RangeViewModel handsRange;
        public RangeViewModel HandsRange
        {
            get { return handsRange; }
            set
            {
                handsRange = value;
                RaisePropertyChanged(nameof(HandsRange));
            }
        }

        bool considerStacksizeInTheEndOfLastHand;
        public bool ConsiderStacksizeInTheEndOfLastHand
        {
            get { return considerStacksizeInTheEndOfLastHand; }
            set
            {
                considerStacksizeInTheEndOfLastHand = value;
                RaisePropertyChanged(nameof(ConsiderStacksizeInTheEndOfLastHand));
            }
        }

        PositionsDialogViewModel playersPositions;
        public PositionsDialogViewModel PlayersPositions
        {
            get { return playersPositions; }
            set
            {
                playersPositions = value;
                RaisePropertyChanged(nameof(PlayersPositions));
            }
        }

        PositionsDialogViewModel herosPositions;
        public PositionsDialogViewModel HerosPositions
        {
            get { return herosPositions; }
            set
            {
                herosPositions = value;
                RaisePropertyChanged(nameof(HerosPositions));
            }
        }

        ListViewModel<Filter, MultiEntityViewModel<Filter>> includingFilters;
        public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
        {
            get { return includingFilters; }
            set
            {
                includingFilters = value;
                RaisePropertyChanged(nameof(IncludingFilters));
            }
        }

        ListViewModel<Filter, MultiEntityViewModel<Filter>> excludingFilters;
        public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
        {
            get { return excludingFilters; }
            set
            {
                excludingFilters = value;
                RaisePropertyChanged(nameof(ExcludingFilters));
            }
        }

        private bool isIncludingFiltersOr;
        public bool IsIncludingFiltersOr
        {
            get { return isIncludingFiltersOr; }
            set
            {
                isIncludingFiltersOr = value;
                RaisePropertyChanged(nameof(IsIncludingFiltersOr));
            }
        }

        private bool isExcludingFiltersOr;
        public bool IsExcludingFiltersOr
        {
            get { return isExcludingFiltersOr; }
            set
            {
                isExcludingFiltersOr = value;
                RaisePropertyChanged(nameof(IsExcludingFiltersOr));
            }
        }

        /// <summary>
        /// The backing field is assigned before UpdatePositionsPostflopVariables runs, because that
        /// method reads this property's current value.
        /// </summary>
        bool isInPositionToHeroOnPostflop;
        public bool IsInPositionToHeroOnPostflop
        {
            get { return isInPositionToHeroOnPostflop; }
            set
            {
                isInPositionToHeroOnPostflop = value;

                UpdatePositionsPostflopVariables();

                RaisePropertyChanged(nameof(IsInPositionToHeroOnPostflop));
            }
        }

        bool isOutOfPositionToHeroOnPostflop;
        public bool IsOutOfPositionToHeroOnPostflop
        {
            get { return isOutOfPositionToHeroOnPostflop; }
            set
            {
                isOutOfPositionToHeroOnPostflop = value;

                UpdatePositionsPostflopVariables();

                RaisePropertyChanged(nameof(IsOutOfPositionToHeroOnPostflop));
            }
        }

        /// <summary>
        /// Derived checkbox that is not saved to the model. UpdatePositionsPostflopVariables keeps
        /// it equal to the negated in-position flag whenever out-of-position is false.
        /// </summary>
        bool isPositionPostlopDoesntMatter;
        public bool IsPositionPostlopDoesntMatter
        {
            get { return isPositionPostlopDoesntMatter; }
            set
            {
                isPositionPostlopDoesntMatter = value;
                RaisePropertyChanged(nameof(IsPositionPostlopDoesntMatter));
            }
        }

        /// <summary>
        /// The field is assigned before the update call so that UpdatePositionsPreflopVariables
        /// sees the new value.
        /// </summary>
        bool isActsOnPreflopBeforeHero;
        public bool IsActsOnPreflopBeforeHero
        {
            get { return isActsOnPreflopBeforeHero; }
            set
            {
                isActsOnPreflopBeforeHero = value;

                UpdatePositionsPreflopVariables();

                RaisePropertyChanged(nameof(IsActsOnPreflopBeforeHero));
            }
        }

        bool isActsOnPreflopAfterHero;
        public bool IsActsOnPreflopAfterHero
        {
            get { return isActsOnPreflopAfterHero; }
            set
            {
                isActsOnPreflopAfterHero = value;

                UpdatePositionsPreflopVariables();

                RaisePropertyChanged(nameof(IsActsOnPreflopAfterHero));
            }
        }

        /// <summary>
        /// Derived and not saved. Whenever IsActsOnPreflopBeforeHero is false,
        /// UpdatePositionsPreflopVariables leaves it equal to !IsActsOnPreflopAfterHero; when
        /// before-hero is true, it keeps its last value.
        /// </summary>
        bool isActsOnPreflopDoesntMatter;
        public bool IsActsOnPreflopDoesntMatter
        {
            get { return isActsOnPreflopDoesntMatter; }
            set
            {
                isActsOnPreflopDoesntMatter = value;
                RaisePropertyChanged(nameof(IsActsOnPreflopDoesntMatter));
            }
        }

        bool isReg;
        public bool IsReg
        {
            get { return isReg; }
            set
            {
                isReg = value;
                RaisePropertyChanged(nameof(IsReg));
            }
        }

        bool isFish;
        public bool IsFish
        {
            get { return isFish; }
            set
            {
                isFish = value;
                RaisePropertyChanged(nameof(IsFish));
            }
        }

        bool isZoom;
        public bool IsZoom
        {
            get { return isZoom; }
            set
            {
                isZoom = value;
                RaisePropertyChanged(nameof(IsZoom));
            }
        }

        bool isNotPacific;
        public bool IsNotPacific
        {
            get { return isNotPacific; }
            set
            {
                isNotPacific = value;
                RaisePropertyChanged(nameof(IsNotPacific));
            }
        }

        RangeViewModel chipsumRange;
        public RangeViewModel ChipsumRange
        {
            get { return chipsumRange; }
            set
            {
                chipsumRange = value;
                RaisePropertyChanged(nameof(ChipsumRange));
            }
        }

        /// <summary>
        /// Each street setter stores the value, notifies, then recomputes IsAllStreetsSelected from
        /// all four street flags.
        /// </summary>
        bool showOnPreflop;
        public bool ShowOnPreflop
        {
            get { return showOnPreflop; }
            set
            {
                showOnPreflop = value;

                RaisePropertyChanged(nameof(ShowOnPreflop));

                UpdateIsAllStreetsSelected();
            }
        }

        bool showOnFlop;
        public bool ShowOnFlop
        {
            get { return showOnFlop; }
            set
            {
                showOnFlop = value;

                RaisePropertyChanged(nameof(ShowOnFlop));

                UpdateIsAllStreetsSelected();
            }
        }

        bool showOnTurn;
        public bool ShowOnTurn
        {
            get { return showOnTurn; }
            set
            {
                showOnTurn = value;

                RaisePropertyChanged(nameof(ShowOnTurn));
                UpdateIsAllStreetsSelected();
            }
        }

        bool showOnRiver;
        public bool ShowOnRiver
        {
            get { return showOnRiver; }
            set
            {
                showOnRiver = value;

                RaisePropertyChanged(nameof(ShowOnRiver));

                UpdateIsAllStreetsSelected();
            }
        }

        RangeViewModel playersLeftInHandRange;
        public RangeViewModel PlayersLeftInHandRange
        {
            get { return playersLeftInHandRange; }
            set
            {
                playersLeftInHandRange = value;
                RaisePropertyChanged(nameof(PlayersLeftInHandRange));
            }
        }

        bool hideIfPlayerFolded;
        public bool HideIfPlayerFolded
        {
            get { return hideIfPlayerFolded; }
            set
            {
                hideIfPlayerFolded = value;
                RaisePropertyChanged(nameof(HideIfPlayerFolded));
            }
        }

        RangeViewModel effStackOnFirstActionRange;
        public RangeViewModel EffStackOnFirstActionRange
        {
            get { return effStackOnFirstActionRange; }
            set
            {
                effStackOnFirstActionRange = value;
                RaisePropertyChanged(nameof(EffStackOnFirstActionRange));
            }
        }

        bool isEffStackOnFirstActionInBB;
        public bool IsEffStackOnFirstActionInBB
        {
            get { return isEffStackOnFirstActionInBB; }
            set
            {
                isEffStackOnFirstActionInBB = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionInBB));
            }
        }

        bool isEffStackOnFirstActionInM;
        public bool IsEffStackOnFirstActionInM
        {
            get { return isEffStackOnFirstActionInM; }
            set
            {
                isEffStackOnFirstActionInM = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionInM));
            }
        }

        RangeViewModel effStackOnFirstActionAmongVpipedRange;
        public RangeViewModel EffStackOnFirstActionAmongVpipedRange
        {
            get { return effStackOnFirstActionAmongVpipedRange; }
            set
            {
                effStackOnFirstActionAmongVpipedRange = value;
                RaisePropertyChanged(nameof(EffStackOnFirstActionAmongVpipedRange));
            }
        }

        bool isEffStackOnFirstActionAmongVpipedInBB;
        public bool IsEffStackOnFirstActionAmongVpipedInBB
        {
            get { return isEffStackOnFirstActionAmongVpipedInBB; }
            set
            {
                isEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInBB));
            }
        }

        bool isEffStackOnFirstActionAmongVpipedInM;
        public bool IsEffStackOnFirstActionAmongVpipedInM
        {
            get { return isEffStackOnFirstActionAmongVpipedInM; }
            set
            {
                isEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInM));
            }
        }

        bool isPlayerDidOpenRaise;
        public bool IsPlayerDidOpenRaise
        {
            get { return isPlayerDidOpenRaise; }
            set
            {
                isPlayerDidOpenRaise = value;
                RaisePropertyChanged(nameof(IsPlayerDidOpenRaise));
            }
        }

        bool isPlayerDid3bet;
        public bool IsPlayerDid3bet
        {
            get { return isPlayerDid3bet; }
            set
            {
                isPlayerDid3bet = value;
                RaisePropertyChanged(nameof(IsPlayerDid3bet));
            }
        }

        bool isPlayerDidCall3bet;
        public bool IsPlayerDidCall3bet
        {
            get { return isPlayerDidCall3bet; }
            set
            {
                isPlayerDidCall3bet = value;
                RaisePropertyChanged(nameof(IsPlayerDidCall3bet));
            }
        }

        bool isPlayerDidCallOpenRaise;
        public bool IsPlayerDidCallOpenRaise
        {
            get { return isPlayerDidCallOpenRaise; }
            set
            {
                isPlayerDidCallOpenRaise = value;
                RaisePropertyChanged(nameof(IsPlayerDidCallOpenRaise));
            }
        }

        bool isHuOnFlop;
        public bool IsHuOnFlop
        {
            get { return isHuOnFlop; }
            set
            {
                isHuOnFlop = value;
                RaisePropertyChanged(nameof(IsHuOnFlop));
            }
        }

        /// <summary>
        /// Read-only in effect from this class: only UpdateIsAllStreetsSelected writes it, and
        /// setting it does not change the four street flags.
        /// </summary>
        bool isAllStreetsSelected;
        public bool IsAllStreetsSelected
        {
            get { return isAllStreetsSelected; }
            set
            {
                isAllStreetsSelected = value;
                RaisePropertyChanged(nameof(IsAllStreetsSelected));
            }
        }

        bool isIgnored;
        public bool IsIgnored
        {
            get { return isIgnored; }
            set
            {
                isIgnored = value;
                RaisePropertyChanged(nameof(IsIgnored));
            }
        }

        RangeViewModel opportunitiesRange;
        public RangeViewModel OpportunitiesRange
        {
            get { return opportunitiesRange; }
            set
            {
                opportunitiesRange = value;
                RaisePropertyChanged(nameof(OpportunitiesRange));
            }
        }

        /// <summary>
        /// Single-filter picker for the opportunities filter. Its selected id is saved as
        /// OpportuniesFilterId, where zero means no filter.
        /// </summary>
        SelectableMultiEntityViewModel<Filter> opportunitiesFilterDialog;
        public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
        {
            get { return opportunitiesFilterDialog; }
            set
            {
                opportunitiesFilterDialog = value;
                RaisePropertyChanged(nameof(OpportunitiesFilterDialog));
            }
        }

        /// <summary>
        /// Checklist over RoomsHelper.AllSupportedRooms. Its GetModel result is collapsed to null
        /// in DisplayOptionsViewModel.GetModel when all or none are checked.
        /// </summary>
        CheckableListViewModel<Rooms> rooms;
        public CheckableListViewModel<Rooms> Rooms
        {
            get { return rooms; }
            set
            {
                rooms = value;
                RaisePropertyChanged(nameof(Rooms));
            }
        }
        #endregion

        /// <summary>
        /// Updates IsAllStreetsSelected CheckBox.
        /// </summary>
        void UpdateIsAllStreetsSelected()
        {
            // True only when all four streets are shown. For example, preflop, flop and turn on
            // with river off gives false.
            bool allSelected;
            if (ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver)
                allSelected = true;
            else
                allSelected = false;

            // The property is assigned only when the value really changes, so no redundant
            // PropertyChanged is raised for it.
            if (isAllStreetsSelected != allSelected)
            {
                IsAllStreetsSelected = allSelected;
            }
        }

        /// <summary>
        /// Subscribed to the range children, both positions dialogs, the opportunities range and
        /// the opportunities filter picker. It ignores which property changed and just forwards to
        /// Changed.
        /// </summary>
        void RangePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Updates IsActsOnPreflopDoesntMatter CheckBox.
        /// </summary>
        void UpdatePositionsPreflopVariables()
        {
            // This toggle runs only when before-hero is false and the don't-matter flag equals
            // after-hero, and it always yields !IsActsOnPreflopAfterHero. For example, with all
            // three false, the don't-matter flag becomes true; then setting after-hero to true
            // flips it back to false. When before-hero is true, nothing changes.
            if (IsActsOnPreflopDoesntMatter == IsActsOnPreflopAfterHero && !IsActsOnPreflopBeforeHero)
            {
                IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
                return;
            }
        }

        /// <summary>
        /// Updates IsPositionPostlopDoesntMatter CheckBox.
        /// </summary>
        void UpdatePositionsPostflopVariables()
        {
            // Same rule for postflop: with out-of-position false, the don't-matter flag ends equal
            // to !IsInPositionToHeroOnPostflop. With out-of-position true, it is left untouched.
            if (IsPositionPostlopDoesntMatter == IsInPositionToHeroOnPostflop && !IsOutOfPositionToHeroOnPostflop)
            {
                IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
                return;
            }
        }

        /// <summary>
        /// Hooked to both filter lists' Items collections in SetModel, so adding or removing a
        /// filter marks the options as changed.
        /// </summary>
        void FilterCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed?.Invoke();
        }
    }
}
