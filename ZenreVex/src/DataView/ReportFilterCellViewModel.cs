using System;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A removable label of one applied filter criterion; ClearValueAction puts that criterion back
    /// to its default in the filter it is given.
    /// </summary>
    public class ReportFilterCellViewModel : ObservableObject
    {
        public ReportFilterCellViewModel(string caption, Action<ReportFilter> clearValueAction)
        {
            Caption = caption;
            ClearValueAction = clearValueAction;
        }

        public string Caption { get; }

        public Action<ReportFilter> ClearValueAction { get; }
    }
}
