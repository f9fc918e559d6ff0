using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions window over a SessionsWindowViewModel.
    /// </summary>
    public partial class SessionsWindow : Window
    {
        public SessionsWindow(SessionsWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
