namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content that shows one stored entity (filter, badge, expression stat).
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; }
    }
}

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content that shows one stored entity of type T.
    /// </summary>
    public interface IMultiEntityContainer<T> : IMultiEntityContainer
    {
    }
}
