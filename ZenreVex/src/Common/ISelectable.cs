namespace ZenreVex.Common
{
    /// <summary>
    /// An item the user selects in an editor.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}

namespace ZenreVex.Common
{
    /// <summary>
    /// A selectable item that tells its holder when it is selected or unselected.
    /// </summary>
    public interface ISelectable<T> : ISelectable
    {
        event System.Action<T> Selected;

        event System.Action<T> Unselected;

        void Select();
    }
}
