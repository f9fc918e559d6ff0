using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shows the message in a message box with OK.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        public void ShowOkDialog(string message)
        {
            MessageBox.Show(message, "CalsaLia", MessageBoxButton.OK);
        }
    }
}
