using System.ComponentModel;
using MaterialGglDesign;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;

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
        /// Closing the main window stops auto-import and closes the program.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (AutoImportWorker.IsStarted)
                Workflow.Get<AutoImportWorker>().Stop();
            ApplicationHelper.ShutDown();
        }
    }
}
