/*
 * Lets the user edit one ActionInFilter as a bindable view model. SetModel unpacks the model's
 * fields and its Pars dictionary into boolean properties and RangeViewModel instances, and
 * GetModel packs them back into the same dictionary. Flags are stored as a key with value 1 and
 * are read back by key presence alone. Each range is stored as a left key and a right key, and
 * each is left out when it matches its default. Several measures can be held in one of two units:
 * the unit is inferred on load from which keys exist, and it decides which keys are written on
 * save. Edits to ranges, positions or the stat-range list all lead to UpdateIsDefault, which
 * rebuilds a model to keep IsDefault current, while skipChanges holds this back until loading
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The ISelectable side is IsSelected, which also publishes selection events; every other
    /// property mirrors an ActionInFilter field or a Pars entry.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        #region Private fields
        /// <summary>
        /// True only while SetModel runs, so UpdateIsDefault returns at once; calling GetModel
        /// mid-load would read range fields that are still null and fail inside AddPar.
        /// </summary>
        private bool skipChanges;
        private FilterActionTypes filterActionType;
        private bool isHerosAction;
        private bool isSelected;
        private bool isDefault;
        private PositionsDialogViewModel positions;
        private bool isStatRangesAppliedToLeftVillains;
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> statRanges;
        private bool isFirstNonFoldActionOnStreet;
        private bool isLastNonFoldActionOnStreet;
        private bool isFirstPlayersActionOnStreet;
        private bool isLastPlayersActionOnStreet;
        private bool isInPositionToEveryone;
        private bool isOutOfPositionToEveryone;
        /// <summary>
        /// SetModel keeps each unit pair (BB and M) opposite by setting the BB flag to the negation
        /// of the M flag, but the setters do not touch the partner flag, and GetModel reads only
        /// the BB flag of each pair to choose which keys to write.
        /// </summary>
        private bool isStacksizeInBB;
        private bool isStacksizeInM;
        /// <summary>
        /// One range object serves both units of its pair; switching the unit flags only changes
        /// which Pars keys the bounds are saved under, and no value is converted.
        /// </summary>
        private RangeViewModel stacksizeRange;
        private RangeViewModel stacksizeToInitialPotRange;
        private bool isEffStacksizeInBB;
        private bool isEffStacksizeInM;
        private RangeViewModel effStacksizeRange;
        private bool isEffStacksizeAmongVpipedInBB;
        private bool isEffStacksizeAmongVpipedInM;
        private RangeViewModel effStacksizeAmonthVpipedRange;
        private RangeViewModel effStacksizeToPotRange;
        private RangeViewModel effStacksizeToPrevVillActionRange;
        private RangeViewModel effStacksizeToInitialPotRange;
        private bool isBetSizeInBB;
        private bool isBetSizeInM;
        private RangeViewModel betSizeRange;
        private RangeViewModel betSizeToPotRange;
        private RangeViewModel betSizeToInitialPotOnStreetRange;
        private RangeViewModel betSizeToPrevVillActionRange;
        private RangeViewModel betSizeToEffStackRange;
        private bool excludeAllIn;
        private bool onlyAllin;
        private bool isHero;
        private bool isNotHero;
        private bool isHeroInHand;
        private bool isReg;
        private bool isFish;
        private bool isFishOrAtLeastOneRegLeft;
        private RangeViewModel potBeforeActionRange;
        /// <summary>
        /// Copied to and from ActionInFilter.PlayerId; SetModel does not check it against
        /// AvailablePlayerIds.
        /// </summary>
        private int playerId;
        /// <summary>
        /// Rebuilt by SetModel as the fixed list 0 to 5, replacing any earlier list.
        /// </summary>
        private List<int> availablePlayerIds;
        /// <summary>
        /// Points at the Pars dictionary of the model that GetModel is filling, so the AddPar
        /// overloads can write into it; it is set only inside GetModel, so AddPar is valid only
        /// after that assignment.
        /// </summary>
        private Dictionary<ActionParameters, double> pars;

        #endregion

        #region ctor

        public ActionInFilterViewModel(ActionInFilter model, object parent = null) : base(model, true, parent)
        {
        }

        /// <summary>
        /// Loads every property from the model, in the order it appears, with skipChanges set so
        /// that no IsDefault refresh runs halfway through. A missing Pars key means the flag is off
        /// or the range bound takes its default. IsDefault is computed once at the end, when every
        /// range exists.
        /// </summary>
        public override void SetModel(ActionInFilter model)
        {
            skipChanges = true;
            // The filter action type is derived from both the model's Type and IsPlayersAction,
            // and GetModel turns it back into a Type through
            // FilterActionTypesHelper.GetActionType.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);
            IsHerosAction = model.IsPlayersAction;
            // A fresh positions view model is created on each load; its PropertyChanged drives
            // UpdateIsDefault through ModelPropertyChanged.
            Positions = new PositionsDialogViewModel(model.Positions);
            Positions.PropertyChanged += ModelPropertyChanged;
            // Each FilterStatRange is wrapped in a FilterStatRangeViewModel built by the factory
            // lambda.
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null, x => new FilterStatRangeViewModel(x, true, null));

            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            PlayerId = model.PlayerId;

            AvailablePlayerIds = new List<int> { 0, 1, 2, 3, 4, 5 };
            // Flags are read by key presence only; the stored value (1 when written by GetModel)
            // is never looked at.
            IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);
            IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);

            IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);
            // The unit is M if either M bound key is present. For example, Pars holding only
            // AmountInMRight = 10 gives IsBetSizeInM true, IsBetSizeInBB false, and BetSizeRange
            // built from the M keys, with its left bound taken from the default.
            IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) ||
                           model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            // With no M key, BB is the unit, and this includes a model with no bet-size keys at
            // all.
            IsBetSizeInBB = !IsBetSizeInM;
            BetSizeRange = IsBetSizeInBB ? 
                            LoadRange(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight) : 
                            LoadRange(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            BetSizeToPotRange = LoadRange(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            BetSizeToInitialPotOnStreetRange = LoadRange(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // The only range here whose default is 0..1 rather than Range.ZeroToInfInstance, so in
            // GetModel a right bound of 1 counts as untouched and is not written.
            BetSizeToEffStackRange = LoadRange(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, new Range(0d, 1d));
            // Set after LoadRange has subscribed to the range's PropertyChanged; skipChanges is
            // still true, so any notification this raises does not reach GetModel.
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            BetSizeToPrevVillActionRange = LoadRange(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
            PotBeforeActionRange = LoadRange(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            
            StacksizeToInitialPotRange = LoadRange(model, ActionParameters.StacksizeToInitPotLeft,
                ActionParameters.StacksizeToInitPotRight);


            // The same unit inference as for bet size: any StacksizeInM key selects M, otherwise
            // BB, and the range is loaded from the chosen unit's keys only.
            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) ||
                             model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = !IsStacksizeInM;
            if (IsStacksizeInBB)
                StacksizeRange = LoadRange(model, ActionParameters.StacksizeInBBLeft,
                    ActionParameters.StacksizeInBBRight);
            else
                StacksizeRange = LoadRange(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);

            IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) ||
                                model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInBB = !IsEffStacksizeInM;
            if (IsEffStacksizeInBB)
                EffStacksizeRange = LoadRange(model, ActionParameters.EffStacksizeInBBLeft,
                    ActionParameters.EffStacksizeInBBRight);
            else
                EffStacksizeRange = LoadRange(model, ActionParameters.EffStacksizeInMLeft,
                    ActionParameters.EffStacksizeInMRight);

            EffStacksizeToPotRange = LoadRange(model,
                ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);

            EffStacksizeToPrevVillActionRange = LoadRange(model,
                ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);

            EffStacksizeToInitialPotRange = LoadRange(model,
                ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // Same inference for the VPIP-based effective stack; the field and property keep the
            // spelling EffStacksizeAmonthVpipedRange.
            IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) ||
                                           model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInBB = !IsEffStacksizeAmongVpipedInM;
            if (IsEffStacksizeAmongVpipedInBB)
                EffStacksizeAmonthVpipedRange = LoadRange(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft,
                    ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else
                EffStacksizeAmonthVpipedRange = LoadRange(model, ActionParameters.EffStacksizeAmongVpipedInMLeft,
                    ActionParameters.EffStacksizeAmongVpipedInMRight);

            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);
            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);

            // Subscribed only after StatRanges is assigned above, so a later SetModel call, which
            // builds a new list, does not carry this subscription over to it.
            StatRanges.Items.CollectionChanged += StatRangesCollectionChanged;

            // Cleared before UpdateIsDefault so that the call below really computes IsDefault;
            // with the flag still set it would return at once.
            skipChanges = false;
            UpdateIsDefault();
        }

        /// <summary>
        /// Writes this view model's state into the given model and returns the same instance. Pars
        /// is cleared and refilled, so any key this class does not manage is dropped. For each unit
        /// pair, only the keys of the selected unit are written.
        /// </summary>
        public override ActionInFilter GetModel(ActionInFilter model)
        {
            // Reverses the mapping done in SetModel; IsPlayersAction comes separately from
            // IsHerosAction on the next line.
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            model.IsPlayersAction = IsHerosAction;
            // Positions and StatRanges are replaced with models produced by their own view models,
            // not edited in place.
            model.Positions = Positions.GetModel();
            model.StatRanges = StatRanges.GetModel();
            model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;
            model.PlayerId = PlayerId;

            // Clearing first is required because Dictionary.Add throws on a key that already
            // exists; each key below is then added by at most one call.
            model.Pars.Clear();
            pars = model.Pars;
            
            // Each true flag becomes its key with value 1; false flags leave no key, which
            // SetModel later reads as off.
            AddPar(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            AddPar(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);

            AddPar(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            AddPar(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
            AddPar(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            AddPar(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);

            // A BetSizeRange of 0..20 in BB with the default right bound stores AmountInBBRight =
            // 20 only. The same bounds with M selected would store AmountInMRight = 20, which
            // SetModel reads back as M.
            if (IsBetSizeInBB)
                AddPar(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else
                AddPar(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);

            AddPar(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            // Compared against its own 0..1 default, not Range.ZeroToInfInstance, because
            // LoadRange stored that default in the range view model.
            AddPar(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            AddPar(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AddPar(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            AddPar(PotBeforeActionRange, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            if (IsStacksizeInBB)
                AddPar(StacksizeRange, ActionParameters.StacksizeInBBLeft,
                    ActionParameters.StacksizeInBBRight);
            else
                AddPar(StacksizeRange, ActionParameters.StacksizeInMLeft,
                    ActionParameters.StacksizeInMRight);

            AddPar(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft,
                ActionParameters.StacksizeToInitPotRight);


            if (IsEffStacksizeInBB)
                AddPar(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft,
                    ActionParameters.EffStacksizeInBBRight);
            else
                AddPar(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft,
                    ActionParameters.EffStacksizeInMRight);


            if (IsEffStacksizeAmongVpipedInBB)
                AddPar(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft,
                    ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else
                AddPar(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft,
                    ActionParameters.EffStacksizeAmongVpipedInMRight);

            AddPar(EffStacksizeToPotRange,
                ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            AddPar(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);

            AddPar(EffStacksizeToInitialPotRange,
                ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // OnlyAllin and ExcludeAllIn are written independently; nothing here stops both keys
            // from being present.
            AddPar(OnlyAllin, ActionParameters.OnlyAllin);
            AddPar(ExcludeAllIn, ActionParameters.ExcludeAllin);
            AddPar(IsFish, ActionParameters.IsFish);
            AddPar(IsReg, ActionParameters.IsReg);
            // The property IsFishOrAtLeastOneRegLeft round-trips through the key
            // IsFishOrAtLeast2RegsLeft, both here and in SetModel.
            AddPar(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);
            AddPar(IsHero, ActionParameters.IsHeroByNickname);
            AddPar(IsNotHero, ActionParameters.IsNotHeroByNickname);
            AddPar(IsHeroInHand, ActionParameters.IsHeroLeftInHand);

            // The returned object is the same one passed in, now carrying the cleared and refilled
            // Pars.
            return model;
        }

        /// <summary>
        /// Writes a range back as at most two keys, into the Pars of the model GetModel fills. A bound within 1e-06 of its default is not
        /// stored at all. For example, a zero-to-infinity range edited to 0..20 stores only the
        /// right key, with value 20. This keeps untouched ranges out of the parameter table, which
        /// IsDefault depends on.
        /// </summary>
        void AddPar(RangeViewModel par, ActionParameters left, ActionParameters right)
        {
            // Both bounds are checked independently, so a range with only its left bound changed,
            // for example 5 to the default right, stores just the left key.
            if (!par.Left.IsAlmostEqual(par.DefaultValue.Left, 1e-06)) pars.Add(left, par.Left);
            if (!par.Right.IsAlmostEqual(par.DefaultValue.Right, 1e-06)) pars.Add(right, par.Right);
        }

        /// <summary>
        /// Presence is the whole encoding: the value 1 is arbitrary as far as SetModel is
        /// concerned.
        /// </summary>
        void AddPar(bool value, ActionParameters p)
        {
            if (value) pars.Add(p, 1);
        }

        #endregion
        
        /// <summary>
        /// Unlike most properties here, this setter raises no PropertyChanged and does not refresh
        /// IsDefault.
        /// </summary>
        public FilterActionTypes FilterActionType
        {
            get { return filterActionType; }
            set { filterActionType = value; }
        }
        
        /// <summary>
        /// Also a plain setter with no notification, and it feeds model.IsPlayersAction in
        /// GetModel.
        /// </summary>
        public bool IsHerosAction
        {
            get { return isHerosAction; }
            set { isHerosAction = value; }
        }
        
        /// <summary>
        /// The setter always raises PropertyChanged, but it publishes an event only on a real
        /// transition.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Records whether the value actually changes before overwriting the field. For
                // example, false to true publishes ActionInFilterSelected, true to true publishes
                // nothing, and true to false publishes ActionInFilterUnselected.
                bool newValue = (isSelected != value);
                isSelected = value;
                RaisePropertyChanged("IsSelected");
                // The event carries this view model as its payload, through the application-wide
                // EventAggregator.
                if (newValue && value)
                    global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);

                if (newValue && value == false)
                    global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
            }
        }

        
        /// <summary>
        /// Kept current by UpdateIsDefault; if something else sets it, the next range, positions or
        /// stat-list change will overwrite it.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        public PositionsDialogViewModel Positions
        {
            get { return positions; }
            set
            {
                positions = value;
                RaisePropertyChanged("Positions");
            }
        }

        
        public bool IsStatRangesAppliedToLeftVillains
        {
            get { return isStatRangesAppliedToLeftVillains; }
            set
            {
                isStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged("IsStatRangesAppliedToLeftVillains");
            }
        }

        
        /// <summary>
        /// Only changes to the list itself (add, remove, replace) are hooked here, in SetModel;
        /// edits inside an existing FilterStatRangeViewModel are not observed by this class.
        /// </summary>
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            get { return statRanges; }
            set
            {
                statRanges = value;
                RaisePropertyChanged("StatRanges");
            }
        }

        
        public bool IsFirstNonFoldActionOnStreet
        {
            get { return isFirstNonFoldActionOnStreet; }
            set
            {
                isFirstNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsFirstNonFoldActionOnStreet");
            }
        }

        
        public bool IsLastNonFoldActionOnStreet
        {
            get { return isLastNonFoldActionOnStreet; }
            set
            {
                isLastNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsLastNonFoldActionOnStreet");
            }
        }

        
        public bool IsFirstPlayersActionOnStreet
        {
            get { return isFirstPlayersActionOnStreet; }
            set
            {
                isFirstPlayersActionOnStreet = value;
                RaisePropertyChanged("IsFirstPlayersActionOnStreet");
            }
        }

        
        public bool IsLastPlayersActionOnStreet
        {
            get { return isLastPlayersActionOnStreet; }
            set
            {
                isLastPlayersActionOnStreet = value;
                RaisePropertyChanged("IsLastPlayersActionOnStreet");
            }
        }

        
        public bool IsInPositionToEveryone
        {
            get { return isInPositionToEveryone; }
            set
            {
                isInPositionToEveryone = value;
                RaisePropertyChanged("IsInPositionToEveryone");
            }
        }
        
        public bool IsOutOfPositionToEveryone
        {
            get { return isOutOfPositionToEveryone; }
            set
            {
                isOutOfPositionToEveryone = value;
                RaisePropertyChanged("IsOutOfPositionToEveryone");
            }
        }


        /// <summary>
        /// Like the other boolean setters, it only raises PropertyChanged; changing a unit does not
        /// trigger UpdateIsDefault by itself.
        /// </summary>
        public bool IsStacksizeInBB
        {
            get { return isStacksizeInBB; }
            set
            {
                isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }

        
        public bool IsStacksizeInM
        {
            get { return isStacksizeInM; }
            set
            {
                isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }


        public RangeViewModel StacksizeRange
        {
            get { return stacksizeRange; }
            set
            {
                stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }

        
        public RangeViewModel StacksizeToInitialPotRange
        {
            get { return stacksizeToInitialPotRange; }
            set
            {
                stacksizeToInitialPotRange = value;
                RaisePropertyChanged("StacksizeToInitialPotRange");
            }
        }

        
        public bool IsEffStacksizeInBB
        {
            get { return isEffStacksizeInBB; }
            set
            {
                isEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStacksizeInBB");
            }
        }

        
        public bool IsEffStacksizeInM
        {
            get { return isEffStacksizeInM; }
            set
            {
                isEffStacksizeInM = value;
                RaisePropertyChanged("IsEffStacksizeInM");
            }
        }

        public RangeViewModel EffStacksizeRange
        {
            get { return effStacksizeRange; }
            set
            {
                effStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }

        
        public bool IsEffStacksizeAmongVpipedInBB
        {
            get { return isEffStacksizeAmongVpipedInBB; }
            set
            {
                isEffStacksizeAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInBB");
            }
        }

        
        public bool IsEffStacksizeAmongVpipedInM
        {
            get { return isEffStacksizeAmongVpipedInM; }
            set
            {
                isEffStacksizeAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInM");
            }
        }

        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            get { return effStacksizeAmonthVpipedRange; }
            set
            {
                effStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged("EffStacksizeAmonthVpipedRange");
            }
        }

        public RangeViewModel EffStacksizeToPotRange
        {
            get { return effStacksizeToPotRange; }
            set
            {
                effStacksizeToPotRange = value;
                RaisePropertyChanged("EffStacksizeToPotRange");
            }
        }

        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            get { return effStacksizeToPrevVillActionRange; }
            set
            {
                effStacksizeToPrevVillActionRange = value;
                RaisePropertyChanged("EffStacksizeToPrevVillActionRange");
            }
        }


        public RangeViewModel EffStacksizeToInitialPotRange
        {
            get { return effStacksizeToInitialPotRange; }
            set
            {
                effStacksizeToInitialPotRange = value;
                RaisePropertyChanged("EffStacksizeToInitialPotRange");
            }
        }

        
        public bool IsBetSizeInBB
        {
            get { return isBetSizeInBB; }
            set
            {
                isBetSizeInBB = value;
                RaisePropertyChanged("IsBetSizeInBB");
            }
        }

        
        public bool IsBetSizeInM
        {
            get { return isBetSizeInM; }
            set
            {
                isBetSizeInM = value;
                RaisePropertyChanged("IsBetSizeInM");
            }
        }


        public RangeViewModel BetSizeRange
        {
            get { return betSizeRange; }
            set
            {
                betSizeRange = value;
                RaisePropertyChanged("BetSizeRange");
            }
        }

        
        public RangeViewModel BetSizeToPotRange
        {
            get { return betSizeToPotRange; }
            set
            {
                betSizeToPotRange = value;
                RaisePropertyChanged("BetSizeToPotRange");
            }
        }

        
        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            get { return betSizeToInitialPotOnStreetRange; }
            set
            {
                betSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged("BetSizeToInitialPotOnStreetRange");
            }
        }

        
        public RangeViewModel BetSizeToPrevVillActionRange
        {
            get { return betSizeToPrevVillActionRange; }
            set
            {
                betSizeToPrevVillActionRange = value;
                RaisePropertyChanged("BetSizeToPrevVillActionRange");
            }
        }
        
        /// <summary>
        /// Its default is 0..1 and right infinity is disallowed, both set up in SetModel.
        /// </summary>
        public RangeViewModel BetSizeToEffStackRange
        {
            get { return betSizeToEffStackRange; }
            set
            {
                betSizeToEffStackRange = value;
                RaisePropertyChanged("BetSizeToEffStackRange");
            }
        }
        
        public bool ExcludeAllIn
        {
            get { return excludeAllIn; }
            set
            {
                excludeAllIn = value;
                RaisePropertyChanged("ExcludeAllIn");
            }
        }

        
        public bool OnlyAllin
        {
            get { return onlyAllin; }
            set
            {
                onlyAllin = value;
                RaisePropertyChanged("OnlyAllin");
            }
        }

        public bool IsHero
        {
            get { return isHero; }
            set
            {
                isHero = value;
                RaisePropertyChanged("IsHero");
            }
        }

        public bool IsNotHero
        {
            get { return isNotHero; }
            set
            {
                isNotHero = value;
                RaisePropertyChanged("IsNotHero");
            }
        }

        public bool IsHeroInHand
        {
            get { return isHeroInHand; }
            set
            {
                isHeroInHand = value;
                RaisePropertyChanged("IsHeroInHand");
            }
        }

        public bool IsReg
        {
            get { return isReg; }
            set
            {
                isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }

        
        public bool IsFish
        {
            get { return isFish; }
            set
            {
                isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }

        
        public bool IsFishOrAtLeastOneRegLeft
        {
            get { return isFishOrAtLeastOneRegLeft; }
            set
            {
                isFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged("IsFishOrAtLeastOneRegLeft");
            }
        }

        public RangeViewModel PotBeforeActionRange
        {
            get { return potBeforeActionRange; }
            set
            {
                potBeforeActionRange = value;
                RaisePropertyChanged("PotBeforeActionRange");
            }
        }

        /// <summary>
        /// Raises PropertyChanged but does not refresh IsDefault.
        /// </summary>
        public int PlayerId
        {
            get { return playerId; }
            set
            {
                playerId = value;
                RaisePropertyChanged("PlayerId");
            }
        }

        /// <summary>
        /// No change notification; the list is only replaced by SetModel.
        /// </summary>
        public List<int> AvailablePlayerIds
        {
            get { return availablePlayerIds; }
            set { availablePlayerIds = value; }
        }

        /// <summary>
        /// Builds a RangeViewModel from the pair of Pars keys l and r and remembers its default, so
        /// that AddPar can later leave out untouched bounds. It also subscribes the range so that
        /// edits refresh IsDefault.
        /// </summary>
        private RangeViewModel LoadRange(ActionInFilter model, ActionParameters l, ActionParameters r, Range? defaultRangeOrNull = null)
        {
            double left;
            double right;

            // A null argument selects Range.ZeroToInfInstance, which is the default for every
            // range except BetSizeToEffStackRange.
            var defaultRange = defaultRangeOrNull ?? Range.ZeroToInfInstance;

            // Each bound falls back on its own. For example, Pars holding only AmountToPotLeft =
            // 0.5 gives a range from 0.5 to the default right bound.
            if (!model.Pars.TryGetValue(l, out left))
                left = defaultRange.Left;

            if (!model.Pars.TryGetValue(r, out right))
                right = defaultRange.Right;

            // The default range is passed in alongside the loaded one so that AddPar can compare
            // each bound with it.
            var result = new RangeViewModel(new Range(left, right), defaultRange);

            // This handler is attached to every range made here, which is how range edits reach
            // UpdateIsDefault.
            result.PropertyChanged += RangeViewModelOnPropertyChanged;
            return result;
        }

        /// <summary>
        /// Recomputes IsDefault by building a full model through the base class's parameterless
        /// GetModel and asking that model IsDefault. The work is a complete serialisation, so it
        /// runs on every range, positions or stat-list change.
        /// </summary>
        public void UpdateIsDefault()
        {
            // Skips the work while SetModel is still loading, since the ranges may not all exist
            // yet.
            if (skipChanges)
                return;

            bool value = GetModel().IsDefault();

            // Assigns only on a real change, so IsDefault raises PropertyChanged only when its
            // value flips.
            if (value != IsDefault)
            {
                IsDefault = value;
            }
        }

        /// <summary>
        /// Fires for any property change on any range made by LoadRange; which property changed is
        /// ignored.
        /// </summary>
        private void RangeViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            UpdateIsDefault();
        }

		/// <summary>
		/// Attached to Positions in SetModel; the handler ignores which property changed.
		/// </summary>
		private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateIsDefault();
		}

        /// <summary>
        /// Attached to the StatRanges item collection at the end of SetModel; the kind of
        /// collection change is ignored.
        /// </summary>
        private void StatRangesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }
}
