namespace ZenreVex.Common
{
    /// <summary>
    /// Takes dropped objects of type T: OnDragOver says whether it would take it.
    /// </summary>
    public interface IDropReceiver<T>
    {
        bool OnDragOver(T obj);

        void Receive(T obj);
    }
}
