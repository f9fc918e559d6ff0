namespace ZenreVex.Common
{
    /// <summary>
    /// A dialog's view model: what the dialog gives back when the user accepts it.
    /// </summary>
    public interface IDialogViewModel<T>
    {
        T DialogResult { get; }
    }
}
