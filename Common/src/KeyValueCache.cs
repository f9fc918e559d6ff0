using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// Keeps at most maxCount items, each for lifetime after its last use; a key it does not hold is
    /// asked of the loader, if one is given, and kept when the loader finds it.
    /// </summary>
    public class KeyValueCache<TKey, TValue> where TValue : class
    {
        private readonly int maxCount;
        private readonly TimeSpan lifetime;
        private readonly IItemLoader<TKey, TValue> loader;
        private readonly Dictionary<TKey, Tuple<TValue, DateTime>> items = new Dictionary<TKey, Tuple<TValue, DateTime>>();

        public KeyValueCache(int maxCount, TimeSpan lifetime, IItemLoader<TKey, TValue> loader = null)
        {
            this.maxCount = maxCount;
            this.lifetime = lifetime;
            this.loader = loader;
        }

        public TValue GetItem(TKey key)
        {
            lock (items)
            {
                Tuple<TValue, DateTime> item;
                if (items.TryGetValue(key, out item) && DateTime.Now - item.Item2 < lifetime)
                {
                    items[key] = Tuple.Create(item.Item1, DateTime.Now);
                    return item.Item1;
                }

                items.Remove(key);
            }

            var loaded = loader?.LoadItem(key);
            if (loaded != null)
                AddToCache(key, loaded);
            return loaded;
        }

        public void AddToCache(TKey key, TValue value)
        {
            lock (items)
            {
                items[key] = Tuple.Create(value, DateTime.Now);
                // The least recently used items go first.
                foreach (var old in items.OrderBy(x => x.Value.Item2).Take(items.Count - maxCount).Select(x => x.Key).ToList())
                    items.Remove(old);
            }
        }
    }
}
