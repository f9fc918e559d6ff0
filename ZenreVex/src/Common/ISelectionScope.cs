namespace ZenreVex.Common
{
    /// <summary>
    /// Owns the selection among its items: told when an item asks to be selected.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }
}
