using MaterialGglDesign;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A range report: its conditions, building it and opening it in a popup; the DataContext is a RangeReportViewModel.
    /// </summary>
    public partial class RangeResearchWindow : MaterialWindow
    {
        public RangeResearchWindow()
        {
            InitializeComponent();
        }
    }
}
