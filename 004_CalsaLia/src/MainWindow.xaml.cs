using System.ComponentModel;
using MaterialGglDesign;
using Common;
using ZenreVex.Common;

namespace CalsaLia
{
    public partial class MainWindow : MaterialWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            this.ToMoveWindowByLeftMouse();
        }

        /// <summary>
        /// Closing the main window closes the program.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            ApplicationHelper.ShutDown();
        }
    }
}
