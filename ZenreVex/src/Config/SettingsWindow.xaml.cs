using System.Windows;
using MaterialGglDesign;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: one tab per settings page. Opened by the main window:
    /// new SettingsWindow { Owner = mainWindow }.ShowDialog().
    /// </summary>
    public partial class SettingsWindow : MaterialWindow
    {
        private readonly SettingsViewModel viewModel = new SettingsViewModel();

        public SettingsWindow()
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            viewModel.Save();
            DialogResult = true;
        }
    }
}
