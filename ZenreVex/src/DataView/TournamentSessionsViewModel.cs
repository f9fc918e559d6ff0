/*
 * Loads one player's tournaments for a report. Load filters the sorted summaries by the date range
 * on a worker task. It then sums the summaries that have stored tournament info into win data in
 * the main currency, and publishes both through change notifications. Psd and ReportDateRange must
 * be set before Load is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's tournaments started within the date range, in date order, with their summed
    /// prizes, buy-ins and ROI in the main currency.
    /// </summary>
    public class TournamentSessionsViewModel : ObservableObject, ISessionsViewModel
    {
        private List<PlayerTournamentSummary> tournaments = new List<PlayerTournamentSummary>();
        private TournamentsWinData winData = new TournamentsWinData();

        public bool IsLoaded { get; set; }

        public PlayersStatisticsData Psd { get; set; }

        public IPlayersProvider Players { get; set; }

        public ReportDateRange ReportDateRange { get; set; }

        public List<PlayerTournamentSummary> Tournaments
        {
            get { return tournaments; }
            set
            {
                tournaments = value;
                RaisePropertyChanged();
            }
        }

        public TournamentsWinData WinData
        {
            get { return winData; }
            set
            {
                winData = value;
                RaisePropertyChanged();
            }
        }

        public async Task Load()
        {
            // Copied into locals so the background filter uses the values from when Load began,
            // even if the properties change meanwhile.
            var psd = Psd;
            var dateRange = ReportDateRange;
            // Without statistics Load returns at once, leaving IsLoaded false and the previous
            // lists in place.
            if (psd == null)
                return;

            var repository = Workflow.Get<TournamentInfoRepository>();
            // A null date range keeps every summary.
            var summaries = await Task.Run(() => psd.TournamentSummaries.GetAllSummariesSorted()
                .Where(x => dateRange == null || dateRange.Contains(x.DateStart)).ToList());
            var total = new TournamentsWinData();
            foreach (var summary in summaries)
            {
                var info = repository.Get(summary.TournamentId);
                // Summaries without stored tournament info stay in Tournaments but add nothing to
                // WinData.
                if (info != null)
                    total.Add(summary, info, ConfigCurrencies.I.MainCurrency);
            }

            Tournaments = summaries;
            WinData = total;
            // Raises no change notification, unlike Tournaments and WinData.
            IsLoaded = true;
        }
    }
}
