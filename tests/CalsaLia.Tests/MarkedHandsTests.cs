/*
 * Checks that marking a parsed hand shows it in the marked-hands window and persists it, so a
 * freshly loaded provider still sees it, and that unmarking removes it from memory and storage
 * alike.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Marked hands, kept as files under a temp data folder.
    /// </summary>
    [Collection("Database")]
    public class MarkedHandsTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance keeps runs from sharing marked-hand files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "calsalia-marked-" + Guid.NewGuid().ToString("N"));

        public MarkedHandsTests()
        {
            PathsProvider.DataDirectory = root;
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void MarksAreKeptAndUnmarked()
        {
            var hh = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "stars_cash.txt"));
            var hand = ParseManager.ParseHand(hh.GetStrokes(), hh);
            // The mark is made through this registered instance; the window built next is expected
            // to list it.
            Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
            var window = new MarkedHandsWindowViewModel();

            // As the replayer's Mark command does.
            Workflow.Get<IMarkedHandsProvider>().Mark(hand);

            Assert.Same(hand, Assert.Single(window.Hands));
            // A new provider loaded from the data folder shows the mark was written out, not only
            // held in memory.
            var again = new MarkedHandsProvider().Load();
            Assert.True(again.IsHandMarked(hand));
            Assert.Equal(hand.GameNumber, Assert.Single(again.GetMarkedHands()).GameNumber);

            again.Unmark(hand);
            Assert.False(again.IsHandMarked(hand));
            Assert.False(new MarkedHandsProvider().Load().IsHandMarked(hand));
            Assert.Empty(again.GetMarkedHands());
            Assert.Throws<ArgumentNullException>(() => again.Mark(null));
        }
    }
}
