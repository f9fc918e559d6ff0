namespace ZenreVex.Common
{
    /// <summary>
    /// The view of HandHistoryDialogViewModel: a text box for the pasted hand history.
    /// </summary>
    public partial class HandHistoryDialogView
    {
        public HandHistoryDialogView()
        {
            InitializeComponent();
        }
    }
}
