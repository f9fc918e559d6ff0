namespace Common
{
    /// <summary>
    /// An object that knows what holds it: the editor's view models form a tree through Parent.
    /// </summary>
    public interface IHasParent
    {
        object Parent { get; }
    }
}
