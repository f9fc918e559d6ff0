/*
 * Setting DialogResult to true on OK closes the modal window and makes ShowDialog return true.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public partial class MultiEntityDialogWindow : Window
    {
        public MultiEntityDialogWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
