/*
 * Mass clone dialog window; OK sets DialogResult to true, which closes it and marks the dialog
 * accepted.
 */
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public partial class MassCloneDialogWindow : Window
    {
        public MassCloneDialogWindow()
        {
            InitializeComponent();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
