using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One row of a winnings report: the hands of one group (Title, from the report's group
    /// policy) with their winnings in dollars (cash) or chips (tournaments) and in big blinds.
    /// </summary>
    public class WinningsReportRow : ObservableObject
    {
        public WinningsReportRow(object title)
        {
            Title = title;
        }

        public object Title { get; }

        public int HandsCount { get; private set; }

        public double AmountWon { get; private set; }

        public double AllinEv { get; private set; }

        public double AmountWonInBb { get; private set; }

        /// <summary>Big blinds won per 100 hands.</summary>
        public double BbPer100 => HandsCount > 0 ? AmountWonInBb * 100 / HandsCount : 0;

        public void Add(ReportHandData hand)
        {
            // Cash amounts are kept in cents, tournament amounts in chips.
            var divider = hand.IsTourney ? 1.0 : 100.0;
            HandsCount++;
            AmountWon += hand.AmountWon / divider;
            AllinEv += (hand.AmountWon + hand.AllInEvDiff) / divider;
            AmountWonInBb += hand.AmountWonInBb;
        }
    }
}
