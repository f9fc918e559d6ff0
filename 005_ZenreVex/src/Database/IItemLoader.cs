namespace ZenreVex.Database
{
    /// <summary>
    /// Loads the item kept under a key.
    /// </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }
}
