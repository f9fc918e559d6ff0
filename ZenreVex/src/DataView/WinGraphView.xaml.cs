/*
 * Forwards mouse movement over the win graph to the view model as a horizontal fraction, and tells
 * it when the mouse leaves.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.DataView {
    public partial class WinGraphView : UserControl {
        public WinGraphView() {
            InitializeComponent();
        }
        /// <summary>
        /// Null while DataContext is null, so the handlers' ?. skips the call.
        /// </summary>
        private WinGraphViewModel ViewModel => (WinGraphViewModel)DataContext;
        private void WinGraphView_MouseMove(object sender, MouseEventArgs e) {
            // Example: width 520, right margin 20 and mouse at 250 give 250 / 500 = 0.5.
            ViewModel?.OnMouseMove(Mouse.GetPosition(this).X / (ActualWidth - WinGraphLines.Margin.Right));
        }
        private void WinGraphView_MouseLeave(object sender, MouseEventArgs e) {
            ViewModel?.OnMouseLeave();
        }
    }
}
