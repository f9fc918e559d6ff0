namespace Common
{
    /// <summary>
    /// Loads the item of a key that a cache does not hold; null when there is none.
    /// </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }
}
