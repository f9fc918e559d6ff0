namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of an entity kind: on a copy of the entity given (a new one for null).
    /// Returns the entity as saved to the model store, or null when the user cancelled.
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        T Edit(T entity);
    }
}
