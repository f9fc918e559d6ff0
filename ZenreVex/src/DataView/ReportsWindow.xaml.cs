/*
 * Binds the window to the given ReportsViewModel and maps each grouping button to a policy.
 * Positions, full-ring positions and fish count also pass a sorter. Results and stakes pass none,
 * so their rows stay in the order their groups first appear. Each click makes SetGroupPolicy
 * recompute the rows and the graph.
 */
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The reports window over a ReportsViewModel; the buttons choose the rows' grouping.
    /// </summary>
    public partial class ReportsWindow : Window
    {
        public ReportsWindow(ReportsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>
        /// Cast from DataContext on each use, so the handlers act on whatever view model the window
        /// was given.
        /// </summary>
        private ReportsViewModel ViewModel => (ReportsViewModel)DataContext;

        private void Results_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetGroupPolicy(new ResultsReportPolicy());
        }

        private void Positions_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetGroupPolicy(new PositionsReportPolicy(), new PositionsReportSorter());
        }

        private void PositionsFullRing_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetGroupPolicy(new PositionsFullRingReportPolicy(), new PositionsReportSorter());
        }

        private void FishCount_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetGroupPolicy(new FishCountReportPolicy(), new FishCountReportSorter());
        }

        private void Stakes_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.SetGroupPolicy(new BbAmountReportPolicy());
        }
    }
}
