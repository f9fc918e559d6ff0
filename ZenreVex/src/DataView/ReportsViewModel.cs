/*
 * Holds the reports window's state and recomputes it. Update takes a copy of the loaded players'
 * hands and keeps those inside the last applied date range that pass the report filter and the
 * tournament checks. It groups them into winnings rows and builds the win graph from the same
 * list. A new player selection loads statistics asynchronously into Psd, whose setter runs Update.
 * A changed filter, date range or grouping runs it too, through the observer methods and the
 * DateRangeChanged and OnSelectedPlayersChanged handlers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports window: the chosen players' hands (ReportHandData of their statistics) within
    /// the date range that pass the report filter, grouped into winnings rows by the chosen policy
    /// and sorted by its sorter, and their win graph.
    /// </summary>
    public class ReportsViewModel : ObservableObject, IReportFilterChangedObserver, IPlayerDialogObserver
    {
        /// <summary>
        /// Null until a player load returns a result; GetHands then yields an empty list and the
        /// rows and graph come out empty.
        /// </summary>
        private PlayersStatisticsData psd;
        /// <summary>
        /// Replaced rather than edited by OnReportFilterChanged; the filter dialog is built with
        /// this first instance.
        /// </summary>
        private ReportFilter filter = new ReportFilter();
        private IReportGroupPolicy groupPolicy = new ResultsReportPolicy();
        private ICustomSorter sorter;
        /// <summary>
        /// The empty rows and graph give the bindings values before any player is loaded.
        /// </summary>
        private List<WinningsReportRow> rows = new List<WinningsReportRow>();
        private WinGraphViewModel winGraph = new WinGraphViewModel(new ReportHandData[0]);
        private bool isLoading;

        public ReportsViewModel()
        {
            FilterDialog = new ReportFilterDialogViewModel(filter, this);
            // Starts as all time, ending now. GetHands reads LastAppliedDateRange, so only changes
            // announced by DateRangeChanged reach the rows.
            DateRange = new ReportDateRangeViewModel(new ReportDateRange { AllTime = true, DateEnds = System.DateTime.Now });
            DateRange.DateRangeChanged += x => Update();
            PlayerDialog = new PlayerDialogViewModel(this);
            PlayersDialog = new ReportsPlayerDialogViewModel(new ReportsPlayersDialogResult());
            // LoadPlayers is asynchronous; the handler returns at its first await and the rows
            // update when the load completes.
            PlayersDialog.OnSelectedPlayersChanged += x => LoadPlayers(x);
        }

        public ReportFilterDialogViewModel FilterDialog { get; }

        public ReportDateRangeViewModel DateRange { get; }

        public PlayerDialogViewModel PlayerDialog { get; }

        public ReportsPlayerDialogViewModel PlayersDialog { get; }

        public ReportFilter Filter => filter;

        public PlayersStatisticsData Psd
        {
            get { return psd; }
            set
            {
                // Assigning Psd recomputes the rows and graph at once through Update.
                psd = value;
                RaisePropertyChanged();
                Update();
            }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged();
            }
        }

        public List<WinningsReportRow> Rows
        {
            get { return rows; }
            private set
            {
                rows = value;
                RaisePropertyChanged();
            }
        }

        public WinGraphViewModel WinGraph
        {
            get { return winGraph; }
            private set
            {
                winGraph = value;
                RaisePropertyChanged();
            }
        }

        public IReportGroupPolicy GroupPolicy => groupPolicy;

        /// <summary>
        /// Groups the rows by another policy (results, positions, fish count, stakes) and orders
        /// them with the sorter (none keeps the order of the first hands).
        /// </summary>
        public void SetGroupPolicy(IReportGroupPolicy policy, ICustomSorter customSorter = null)
        {
            // Policy and sorter are replaced together, so a sorter never stays on from an earlier
            // grouping; a null sorter leaves rows in the order their groups first appear.
            groupPolicy = policy;
            sorter = customSorter;
            Update();
        }

        public void OnReportFilterChanged(ReportFilter reportFilter)
        {
            filter = reportFilter;
            Update();
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            LoadPlayers(player);
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            LoadPlayers(alias);
        }

        public async Task LoadPlayers(IPlayersProvider players)
        {
            // IsLoading brackets the await for the UI. A null result keeps the current players and
            // rows. With two loads in flight, the one finishing last sets Psd.
            IsLoading = true;
            var loaded = await AliasHelper.GetPlayersPsdAsync(players.GetPlayers().ToList());
            IsLoading = false;
            if (loaded != null)
                Psd = loaded;
        }

        /// <summary>The hands of the report: within the date range and passing the filter.</summary>
        public List<ReportHandData> GetHands()
        {
            if (psd == null)
                return new List<ReportHandData>();

            List<ReportHandData> hands;
            // The copy is taken under a lock on the psd object, and filtering then runs on the
            // copy outside the lock.
            lock (psd)
                hands = psd.HandsData.ToList();
            return FilterHands(hands, filter, DateRange.LastAppliedDateRange, psd.TournamentSummaries);
        }

        public void Update()
        {
            var hands = GetHands();
            Rows = GetRows(hands, groupPolicy, sorter);
            WinGraph = new WinGraphViewModel(hands);
        }

        /// <summary>
        /// Checks run in order: date, hand filter, then the tournament-only checks; cash hands pass
        /// once the hand filter accepts them. The tournament repository is fetched only when the
        /// tournament filter restricts something, and summaries are read only when the rebuys range
        /// is not [0, inf]. A tournament missing from the repository fails an active tournament
        /// filter. A missing summary counts as 0 rebuys, so a range that excludes 0 drops such
        /// hands.
        /// </summary>
        public static List<ReportHandData> FilterHands(IEnumerable<ReportHandData> hands, ReportFilter filter, ReportDateRange dateRange, PlayerTournamentSummaries summaries)
        {
            var handFilter = filter.ReportHandDataFilter;
            var tournamentFilter = filter.TournamentInfoFilter;
            var checkTournament = !tournamentFilter.HitsAllHands();
            var tournaments = checkTournament ? Workflow.Get<TournamentInfoRepository>() : null;
            // A null date range leaves range null, which puts no date restriction on the hands.
            var range = dateRange?.GetDateRange();

            return hands.Where(hand =>
            {
                if (range != null && !range.Contains(hand.Date)) return false;
                if (!handFilter.Hits(hand)) return false;
                if (!hand.IsTourney) return true;
                if (checkTournament)
                {
                    var info = tournaments.Get(hand.TournamentId);
                    if (info == null || !tournamentFilter.Hits(info)) return false;
                }
                if (!filter.IsRebuysRangeDefault)
                {
                    var summary = summaries.GetSummary(hand.TournamentId);
                    if (!filter.RebuysRange.Contains(summary?.RebuysCount ?? 0)) return false;
                }
                return true;
            }).ToList();
        }

        /// <summary>
        /// One row per group of the policy, in the order of the groups' first hands unless a
        /// sorter orders them.
        /// </summary>
        public static List<WinningsReportRow> GetRows(IEnumerable<ReportHandData> hands, IReportGroupPolicy policy, ICustomSorter sorter)
        {
            // Groups are dictionary keys, so hands merge into one row only when their groups are
            // equal by Equals and GetHashCode. The result keeps the order in which each group
            // first appears. Example: hands in groups A, B, A give row A with 2 hands, then row B
            // with 1 hand.
            var rows = new Dictionary<object, WinningsReportRow>();
            var result = new List<WinningsReportRow>();
            foreach (var hand in hands)
            {
                var group = policy.GetGroup(hand);
                WinningsReportRow row;
                if (!rows.TryGetValue(group, out row))
                {
                    rows.Add(group, row = new WinningsReportRow(group));
                    result.Add(row);
                }
                row.Add(hand);
            }

            // List.Sort is not stable, so groups the sorter ranks equal may come out in any order.
            if (sorter != null)
                result.Sort((x, y) => sorter.Compare(x, y));
            return result;
        }
    }
}
