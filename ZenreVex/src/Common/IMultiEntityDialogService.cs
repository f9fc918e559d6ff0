namespace ZenreVex.Common
{
    /// <summary>
    /// Shows an entity's view model in a modal OK/Cancel dialog; true when the user confirmed.
    /// </summary>
    public interface IMultiEntityDialogService
    {
        bool ShowDialog(object viewModel);
    }
}
