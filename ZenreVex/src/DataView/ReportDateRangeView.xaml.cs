using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Sets a report date range (the popup of the reports and sessions windows' date-range button).
    /// </summary>
    public partial class ReportDateRangeView : UserControl
    {
        public ReportDateRangeView()
        {
            InitializeComponent();
        }
    }
}
