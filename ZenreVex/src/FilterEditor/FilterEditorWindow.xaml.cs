/*
 * The filter editor's dialog window; OK sets DialogResult to true, which closes a window shown
 * with ShowDialog.
 */
using System.Windows;

namespace ZenreVex.FilterEditor
{
    public partial class FilterEditorWindow : Window
    {
        public FilterEditorWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
