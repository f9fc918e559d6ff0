using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Counts what a light import does, for its progress display. Hands are handled in parallel,
    /// so the counters are changed atomically. The texts of hands that failed are kept in Errors.
    /// </summary>
    public class LightImportObserver : ObservableObject, ILightImportObserver
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private int handsImportedCount;
        private int duplicatesCount;
        private int outdatedCount;
        private int errorsCount;
        private int filesProcessedCount;
        private bool performingProgresslessOperation;

        public int HandsImportedCount => handsImportedCount;

        public int DuplicatesCount => duplicatesCount;

        public int OutdatedCount => outdatedCount;

        public int ErrorsCount => errorsCount;

        public int FilesProcessedCount => filesProcessedCount;

        /// <summary>Every hand that reached an end: imported, duplicate, outdated or error.</summary>
        public int HandsProcessedCount => handsImportedCount + duplicatesCount + outdatedCount + errorsCount;

        public ConcurrentQueue<string> Errors { get; } = new ConcurrentQueue<string>();

        public bool IsCompleted { get; private set; }

        public bool IsStopped { get; private set; }

        /// <summary>Processed hands per second since the observer was made.</summary>
        public double Speed
        {
            get
            {
                var seconds = stopwatch.Elapsed.TotalSeconds;
                return seconds > 0 ? HandsProcessedCount / seconds : 0;
            }
        }

        /// <summary>True while the import does work that has no progress (flushing the stats).</summary>
        public bool PerformingProgresslessOperation
        {
            get { return performingProgresslessOperation; }
            set
            {
                performingProgresslessOperation = value;
                RaisePropertyChanged();
            }
        }

        public virtual double ProgressPercents => IsCompleted ? 100 : 0;

        public virtual string ProgressDetails => HandsProcessedCount.ToString();

        public virtual void OnHandImported(HandLight hand)
        {
            Interlocked.Increment(ref handsImportedCount);
        }

        public virtual void OnDuplicate(HandLight hand)
        {
            Interlocked.Increment(ref duplicatesCount);
        }

        public virtual void OnOutdatedHand(HandLight hand)
        {
            Interlocked.Increment(ref outdatedCount);
        }

        public virtual void OnError(string hh)
        {
            Interlocked.Increment(ref errorsCount);
            Errors.Enqueue(hh);
        }

        public virtual void OnFileProcessed(string filePath)
        {
            Interlocked.Increment(ref filesProcessedCount);
            OnOperationChanged();
        }

        /// <summary>Tells the display that the counters changed.</summary>
        public virtual void OnOperationChanged()
        {
            RaisePropertyChanged(nameof(ProgressPercents));
            RaisePropertyChanged(nameof(ProgressDetails));
        }

        public virtual void OnCompleted()
        {
            stopwatch.Stop();
            IsCompleted = true;
            OnOperationChanged();
        }

        public virtual void OnStopped()
        {
            stopwatch.Stop();
            IsStopped = true;
            OnOperationChanged();
        }
    }
}
