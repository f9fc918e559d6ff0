namespace ZenreVex.Common
{
    /// <summary>
    /// An item that takes the focus among its siblings.
    /// </summary>
    public interface IFocusable<T>
    {
        bool IsFocused { get; set; }

        event System.Action<T> GotFocus;

        event System.Action<T> LostFocus;
    }
}
