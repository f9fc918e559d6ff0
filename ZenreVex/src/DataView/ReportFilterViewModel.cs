/*
 * Wraps a ReportFilter in a view model made of three child view models, for hand data, tournament
 * info and the rebuys range, and registers itself as the change observer of each. SetModel builds
 * or refreshes the children from a model, and GetModel(ReportFilter) writes their current models
 * back into one. When a child reports a change, the matching callback sends a rebuilt model to the
 * observer given to the constructor, unless SetModel is running.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using System;

namespace ZenreVex.DataView
{
    public class ReportFilterViewModel : global::Common.ViewModelBase<ReportFilter>, IReportHandDataFilterChangedObserver, ITournamentFilterChangedObserver, IRangeChangedObserver
    {
        private readonly IReportFilterChangedObserver observer;
        /// <summary>
        /// Set only while SetModel runs, so child callbacks fired during the rebuild are not sent
        /// on to the observer.
        /// </summary>
        private bool isNoInvoke;
        private bool isTournamentInfoFilterVisible;
        private bool isReportHandDataFilterVisibble;
        private ReportHandDataFilterViewModel reportHandDataFilter;
        private TournamentInfoFilterViewModel tournamentInfoFilter;
        private RangeViewModel rebuysRange;

        public ReportFilterViewModel(ReportFilter model, IReportFilterChangedObserver observer) : base(model)
        {
            this.observer = observer;
        }

        public override void SetModel(ReportFilter model)
        {
            isNoInvoke = true;
            // Assigning through the properties raises PropertyChanged, so bound views pick up the
            // new child instances.
            this.ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, this);
            // The tournament child is reused and refreshed in place when it already exists, while
            // the hand-data and rebuys children are replaced on every call.
            if (this.TournamentInfoFilter == null)
                this.TournamentInfoFilter = new TournamentInfoFilterViewModel(model.TournamentInfoFilter, this);
            else
                this.TournamentInfoFilter.SetModel(model.TournamentInfoFilter);
            this.RebuysRange = new RangeViewModel(model.RebuysRange, this) { IsRightInfinityPossible = false };
            isNoInvoke = false;
        }

        /// <summary>
        /// Overwrites the three filter parts of the passed model in place and returns that same
        /// object, so any other data it holds keeps its values.
        /// </summary>
        public override ReportFilter GetModel(ReportFilter model)
        {
            model.ReportHandDataFilter = this.ReportHandDataFilter.GetModel();
            model.TournamentInfoFilter = this.TournamentInfoFilter.GetModel();
            model.RebuysRange = this.RebuysRange.GetModel();
            return model;
        }

        /// <summary>
        /// Unlike the child-filter properties, the two visibility flags raise no PropertyChanged
        /// when set.
        /// </summary>
        public bool IsTournamentInfoFilterVisible
        {
            get { return this.isTournamentInfoFilterVisible; }
            set { this.isTournamentInfoFilterVisible = value; }
        }

        public bool IsReportHandDataFilterVisibble
        {
            get { return this.isReportHandDataFilterVisibble; }
            set { this.isReportHandDataFilterVisibble = value; }
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter
        {
            get { return this.reportHandDataFilter; }
            set
            {
                this.reportHandDataFilter = value;
                this.RaisePropertyChanged("ReportHandDataFilter");
            }
        }

        public TournamentInfoFilterViewModel TournamentInfoFilter
        {
            get { return this.tournamentInfoFilter; }
            set
            {
                this.tournamentInfoFilter = value;
                this.RaisePropertyChanged("TournamentInfoFilter");
            }
        }

        public RangeViewModel RebuysRange
        {
            get { return this.rebuysRange; }
            set
            {
                this.rebuysRange = value;
                this.RaisePropertyChanged("RebuysRange");
            }
        }

        /// <summary>
        /// The callbacks ignore the filter argument and send the result of the parameterless
        /// GetModel() instead of only the changed piece.
        /// </summary>
        public void OnReportHandDataFilterChanged(ReportHandDataFilter filter)
        {
            if (!this.isNoInvoke)
            {
                // The observer may be null, and then changes are dropped.
                var observer = this.observer;
                if (observer != null)
                    observer.OnReportFilterChanged(this.GetModel());
            }
        }

        public void OnTournamentFilterChanged(TournamentInfoFilter filter)
        {
            if (!this.isNoInvoke)
            {
                var observer = this.observer;
                if (observer != null)
                    observer.OnReportFilterChanged(this.GetModel());
            }
        }

        /// <summary>
        /// Same forwarding as above, triggered by the rebuys range child.
        /// </summary>
        public void OnRangeChanged(Common.Range range)
        {
            if (!this.isNoInvoke)
            {
                var observer = this.observer;
                if (observer != null)
                    observer.OnReportFilterChanged(this.GetModel());
            }
        }
    }
}
