/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Hud {
    /// <summary>
    /// Interaction logic for ActionHelperIndicatorView.xaml
    /// </summary>
    public partial class ActionHelperIndicatorView : UserControl {
        public ActionHelperIndicatorView() {
            InitializeComponent();
        }
    }
}
