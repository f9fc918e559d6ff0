/*
 * Orders winnings report rows by the Positions value held in each row's Title, in the direction
 * set by SortDirection.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportSorter : ICustomSorter, IComparer
    {
        public int Compare(object x, object y)
        {
            Positions position1;
            if ((position1 = x.Cast<WinningsReportRow>().Title.Cast<Positions>()) == (y.Cast<WinningsReportRow>().Title.Cast<Positions>()))
                return 0;

            if (SortDirection == ListSortDirection.Ascending) {
                return (position1 > y.Cast<WinningsReportRow>().Title.Cast<Positions>()) ? 1 : -1;}

            // Descending: equal titles already returned 0 above, so <= acts as <, giving 1 when
            // x's position is lower and x sorts after y.
            return (position1 <= y.Cast<WinningsReportRow>().Title.Cast<Positions>()) ? 1 : -1;
        }

        public ListSortDirection SortDirection { get; set; }
    }
}
