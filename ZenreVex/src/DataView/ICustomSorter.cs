using System.Collections;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Orders report rows (WinningsReportRow) in the direction the user chose.
    /// </summary>
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
