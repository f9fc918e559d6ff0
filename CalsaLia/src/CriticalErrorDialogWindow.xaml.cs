using System.Windows;

namespace CalsaLia
{
    /// <summary>
    /// Tells the user about an error the program closes after; its DataContext is a CriticalErrorDialogViewModel.
    /// </summary>
    public partial class CriticalErrorDialogWindow : Window
    {
        public CriticalErrorDialogWindow()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
