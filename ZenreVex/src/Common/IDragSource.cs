namespace ZenreVex.Common
{
    /// <summary>
    /// Something the user can drag: GetDragData is what is dragged, null for nothing.
    /// </summary>
    public interface IDragSource
    {
        object GetDragData();
    }
}
