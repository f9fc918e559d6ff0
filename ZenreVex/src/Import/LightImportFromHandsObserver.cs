/*
 * Reports progress for a light import whose expected number of hands may be known. The percentage
 * is hands processed out of hands expected. The details text shows the counts, an optional
 * duplicates part and the speed in hands per second, all built from the base observer's counters
 * and localized words.
 */
namespace ZenreVex.Import
{
    using System.Runtime.CompilerServices;

    using global::Common;

    using ZenreVex.Common;

    using ZenreVex.Properties;

    public class LightImportFromHandsObserver : LightImportObserver
    {
        #region Fields

        private int handsToImportCount;

        #endregion

        #region Properties

        public int HandsToImportCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.handsToImportCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.handsToImportCount = value;
            }
        }

        public override double ProgressPercents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // When no total is known, progress stays at 0 and jumps to 100 only once the
                // import is completed.
                if (this.HandsToImportCount <= 0)
                {
                    return this.IsCompleted ? 100 : 0;
                }

                // For example, 150 of 600 hands gives 25.0. The result is not capped, so
                // processing more hands than expected reports over 100.
                return this.HandsProcessedCount * 100.0 / this.HandsToImportCount;
            }
        }

        public override string ProgressDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.HandsToImportCount > 0)
                {
                    // Placeholder 2 is the duplicates part, placed after the speed text. It is
                    // null when there are no duplicates, so it adds nothing.
                    return string.Format(
                        "{0}/{1} {3}, {4} {5}{2}",
                        this.HandsProcessedCount,
                        this.HandsToImportCount,
                        this.DuplicatesCount > 0 ? ", " + this.DuplicatesCount + " " + MainWindow.Duplicates : null,
                        MainWindow.Hands,
                        this.Speed.Rounded(0),
                        MainWindow.HandsPerSecond);
                }

                // Without a known total, only the processed count appears, and the duplicates part
                // again comes last.
                return string.Format(
                    "{0} {2},{3} {4}{1}",
                    this.HandsProcessedCount,
                    this.DuplicatesCount > 0 ? ", " + this.DuplicatesCount + " " + MainWindow.Duplicates : null,
                    MainWindow.Hands,
                    this.Speed.Rounded(0),
                    MainWindow.HandsPerSecond);
            }
        }

        #endregion
    }
}
