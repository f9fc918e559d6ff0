namespace ZenreVex.Common
{
    /// <summary>
    /// The dialog of the entity editors that have no window of their own.
    /// </summary>
    public class MultiEntityDialogService : IMultiEntityDialogService
    {
        public bool ShowDialog(object viewModel)
        {
            return new MultiEntityDialogWindow { DataContext = viewModel }.ShowDialog() == true;
        }
    }
}
