/*
 * Follows a range report build through its stages and turns its counters into a percentage for the
 * view. The builder calls the On… methods in stage order. Each Stage change raises notices for
 * Stage and IsWorking, and each processed or loaded player raises Percents. The counters are
 * raised with Interlocked, so several worker threads can report at once, and notices are raised on
 * the calling thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Counts the progress of one range report build (players processed and found while finding,
    /// players whose data loaded) and the time it takes; the builder calls it from worker threads.
    /// </summary>
    public class RangeReportBuildObserver : ObservableObject, IRangeReportBuildObserver
    {
        public enum Stages
        {
            None,
            FindingPlayers,
            LoadingData,
            Saving,
            Completed
        }

        /// <summary>
        /// Runs from OnFindingPlayersStarted to OnSavingCompleted. ElapsedTime reads it live.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();
        private int playersProcessedWhileFinding;
        private int playersFound;
        private int loadedPlayers;
        private Stages stage;

        public RangeReportBuildObserver(int totalPlayers)
        {
            TotalPlayers = totalPlayers;
        }

        public int TotalPlayers { get; private set; }

        public int PlayersProcessedWhileFinding => playersProcessedWhileFinding;

        public int PlayersFound => playersFound;

        public int LoadedPlayers => loadedPlayers;

        public TimeSpan ElapsedTime => stopwatch.Elapsed;

        public Stages Stage
        {
            get { return stage; }
            private set
            {
                stage = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsWorking));
            }
        }

        /// <summary>
        /// False before the build starts and again once it completes.
        /// </summary>
        public bool IsWorking => Stage != Stages.None && Stage != Stages.Completed;

        /// <summary>
        /// Players processed of all players while finding, players loaded of those found while
        /// loading; 0 otherwise.
        /// </summary>
        public double Percents
        {
            get
            {
                // Example: 250 of 1000 players processed gives 25. A zero total gives 0 instead of
                // dividing by zero.
                if (Stage == Stages.FindingPlayers)
                    return TotalPlayers > 0 ? 100d * PlayersProcessedWhileFinding / TotalPlayers : 0;
                // The base is the number of players found, so loading reaches 100 once each found
                // player's data has loaded.
                if (Stage == Stages.LoadingData)
                    return PlayersFound > 0 ? 100d * LoadedPlayers / PlayersFound : 0;
                return 0;
            }
        }

        public void OnFindingPlayersStarted()
        {
            stopwatch.Start();
            Stage = Stages.FindingPlayers;
        }

        public void OnFindingPlayersCompleted()
        {
        }

        public void OnFindingPlayerProcessed()
        {
            Interlocked.Increment(ref playersProcessedWhileFinding);
            RaisePropertyChanged(nameof(Percents));
        }

        public void OnPlayerFound()
        {
            // Raises no notice; the count shows only through Percents during loading.
            Interlocked.Increment(ref playersFound);
        }

        public void OnSavingStarted()
        {
            Stage = Stages.Saving;
        }

        public void OnSavingCompleted()
        {
            stopwatch.Stop();
            Stage = Stages.Completed;
        }

        public void OnLoadingDataStarted()
        {
            Stage = Stages.LoadingData;
        }

        public void OnPlayersDataLoaded()
        {
            Interlocked.Increment(ref loadedPlayers);
            RaisePropertyChanged(nameof(Percents));
        }

        public void OnLoadingDataCompleted()
        {
        }
    }
}
