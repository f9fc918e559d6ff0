/*
 * Builds the cash sessions list off the UI thread. Load snapshots the hands, drops tournament
 * hands and hands outside the date range, and hands the rest to SplitToSessions. Sessions raises a
 * change notification when it is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's cash sessions within the date range: his cash hands in date order, cut where
    /// more than SessionGapMinutes pass between two hands.
    /// </summary>
    public class CashSessionsViewModel : ObservableObject, ISessionsViewModel
    {
        /// <summary>A longer break between two hands starts a new session.</summary>
        public const int SessionGapMinutes = 30;

        private List<CashSession> sessions = new List<CashSession>();

        public bool IsLoaded { get; set; }

        public PlayersStatisticsData Psd { get; set; }

        public IPlayersProvider Players { get; set; }

        public ReportDateRange ReportDateRange { get; set; }

        public List<CashSession> Sessions
        {
            get { return sessions; }
            set
            {
                sessions = value;
                RaisePropertyChanged();
            }
        }

        public async Task Load()
        {
            // Psd and ReportDateRange are copied to locals, so the background filter uses the
            // values current when Load was called.
            var psd = Psd;
            var dateRange = ReportDateRange;
            if (psd == null)
                return;

            List<ReportHandData> hands;
            // The hands are copied under a lock on psd, so the split in Task.Run works on a
            // snapshot rather than the live collection.
            lock (psd)
                hands = psd.HandsData.ToList();
            Sessions = await Task.Run(() => SplitToSessions(hands.Where(x => !x.IsTourney && (dateRange == null || dateRange.Contains(x.Date)))));
            IsLoaded = true;
        }

        public static List<CashSession> SplitToSessions(IEnumerable<ReportHandData> hands)
        {
            var result = new List<CashSession>();
            CashSession current = null;
            foreach (var hand in hands.OrderBy(x => x.Date))
            {
                // current.End is the last hand added, because hands come in date order. For hands
                // at 10:00, 10:25 and 11:00, the gap of 25 minutes stays in the session and the
                // gap of 35 minutes starts a new one. A gap of exactly 30 minutes stays in the
                // session.
                if (current == null || hand.Date - current.End > TimeSpan.FromMinutes(SessionGapMinutes))
                    result.Add(current = new CashSession(hand.Date));
                current.Add(hand);
            }
            return result;
        }
    }
}
