/*
 * Orders winnings report rows by the integer held in each row's Title, with SortDirection choosing
 * ascending or descending order.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class FishCountReportSorter : ICustomSorter, IComparer
    {
        #region ICustomSorter

        public int Compare(object x, object y)
        {
            int intA = x.Cast<WinningsReportRow>().Title.Cast<int>();
            int intB = y.Cast<WinningsReportRow>().Title.Cast<int>();

            // Descending swaps the operands: titles 3 and 7 compare as 7 to 3, so 7 comes first.
            if (SortDirection == ListSortDirection.Descending)
                return intB.CompareTo(intA);
            else
                return intA.CompareTo(intB);
        }

        public ListSortDirection SortDirection { get; set; }

        #endregion
    }
}
