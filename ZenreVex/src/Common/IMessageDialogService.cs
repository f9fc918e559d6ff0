namespace ZenreVex.Common
{
    /// <summary>
    /// Tells the user a message that he confirms with OK.
    /// </summary>
    public interface IMessageDialogService
    {
        void ShowOkDialog(string message);
    }
}
