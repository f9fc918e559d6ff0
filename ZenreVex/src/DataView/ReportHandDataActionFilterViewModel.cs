/*
 * Copies the six optional action restrictions of a ReportHandDataActionFilter into bindable
 * properties, lets the dialog change them, and builds a fresh filter from them on request. It also
 * turns a filter's set restrictions into removable labels. Each label's clear action nulls the
 * matching field on the action filter inside a ReportFilter. The properties hold whatever SetModel
 * last copied or the user set since.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Edits a ReportHandDataActionFilter and labels its restrictions for the filter dialog.
    /// </summary>
    public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
    {
        /// <summary>
        /// Backing fields mirroring the model; null means no restriction on that street, facing or
        /// count.
        /// </summary>
        private PreflopActionRows? preflopActionRow;
        private PostflopActionRows? flopActionRow;
        private PostflopActionRows? turnActionRow;
        private PostflopActionRows? riverActionRow;
        private PreflopActionFacing? preflopActionFacing;
        private PlayersCountOnFlop? playersCountOnFlop;

        public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model) : base(model)
        {
        }

        /// <summary>
        /// Each setter only raises PropertyChanged and tells no observer. Edits here reach a filter
        /// only when the owner calls GetModel, unlike the flag setters of
        /// ReportHandDataFilterViewModel.
        /// </summary>
        public PreflopActionRows? PreflopActionRow { get { return preflopActionRow; } set { preflopActionRow = value; RaisePropertyChanged(); } }
        public PostflopActionRows? FlopActionRow { get { return flopActionRow; } set { flopActionRow = value; RaisePropertyChanged(); } }
        public PostflopActionRows? TurnActionRow { get { return turnActionRow; } set { turnActionRow = value; RaisePropertyChanged(); } }
        public PostflopActionRows? RiverActionRow { get { return riverActionRow; } set { riverActionRow = value; RaisePropertyChanged(); } }
        public PreflopActionFacing? PreflopActionFacing { get { return preflopActionFacing; } set { preflopActionFacing = value; RaisePropertyChanged(); } }
        public PlayersCountOnFlop? PlayersCountOnFlop { get { return playersCountOnFlop; } set { playersCountOnFlop = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Goes through the property setters rather than the fields, so each copied value raises a
        /// change notification and the bindings show the loaded filter.
        /// </summary>
        public override void SetModel(ReportHandDataActionFilter model)
        {
            PreflopActionRow = model.PreflopActionRow;
            FlopActionRow = model.FlopActionRow;
            TurnActionRow = model.TurnActionRow;
            RiverActionRow = model.RiverActionRow;
            PreflopActionFacing = model.PreflopActionFacing;
            PlayersCountOnFlop = model.PlayersCountOnFlop;
        }

        /// <summary>
        /// Builds a new filter from the current properties on every call. A filter already returned
        /// therefore does not change with later edits in the dialog, and the dialog's state is not
        /// shared with it.
        /// </summary>
        public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
        {
            return new ReportHandDataActionFilter
            {
                PreflopActionRow = PreflopActionRow,
                FlopActionRow = FlopActionRow,
                TurnActionRow = TurnActionRow,
                RiverActionRow = RiverActionRow,
                PreflopActionFacing = PreflopActionFacing,
                PlayersCountOnFlop = PlayersCountOnFlop
            };
        }

        /// <summary>
        /// One removable label per restriction of the given filter; removing it clears that
        /// restriction.
        /// </summary>
        public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
        {
            // Labels come in a fixed order (preflop, flop, turn, river, facing, players on flop)
            // and only for set fields. The lazy iterator reads the filter when it is enumerated,
            // not when it is called. Each clear action reaches its field through
            // ReportFilter.ReportHandDataFilter.ActionFilter, so it changes whatever filter it is
            // later given, not the one that was labelled. Example: a filter with only
            // TurnActionRow set yields one label, "Turn: " followed by the enum value's name.
            if (filter.PreflopActionRow.HasValue)
                yield return new ReportFilterCellViewModel("Preflop: " + filter.PreflopActionRow.Value, x => { x.ReportHandDataFilter.ActionFilter.PreflopActionRow = null; });
            if (filter.FlopActionRow.HasValue)
                yield return new ReportFilterCellViewModel("Flop: " + filter.FlopActionRow.Value, x => { x.ReportHandDataFilter.ActionFilter.FlopActionRow = null; });
            if (filter.TurnActionRow.HasValue)
                yield return new ReportFilterCellViewModel("Turn: " + filter.TurnActionRow.Value, x => { x.ReportHandDataFilter.ActionFilter.TurnActionRow = null; });
            if (filter.RiverActionRow.HasValue)
                yield return new ReportFilterCellViewModel("River: " + filter.RiverActionRow.Value, x => { x.ReportHandDataFilter.ActionFilter.RiverActionRow = null; });
            if (filter.PreflopActionFacing.HasValue)
                yield return new ReportFilterCellViewModel("Preflop facing: " + filter.PreflopActionFacing.Value, x => { x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = null; });
            if (filter.PlayersCountOnFlop.HasValue)
                yield return new ReportFilterCellViewModel("Players on flop: " + filter.PlayersCountOnFlop.Value, x => { x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null; });
        }
    }
}
