namespace ZenreVex.Common
{
    /// <summary>
    /// Told when the user clicks an item of a list it shows.
    /// </summary>
    public interface IMouseClickOnItemObserver
    {
        void OnMouseClickOnItem(object item);
    }
}
