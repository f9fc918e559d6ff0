using System.Windows;

namespace CalsaLia
{
    /// <summary>
    /// Shown while the program loads; its DataContext is a SplashScreenViewModel.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
