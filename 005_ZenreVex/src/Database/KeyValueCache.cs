using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps at most maxCount items, each for the given time after it was added; when full, the
    /// oldest item goes. A miss gives the default value.
    /// </summary>
    public class KeyValueCache<TKey, TValue>
    {
        private readonly int maxCount;
        private readonly TimeSpan lifetime;
        private readonly Dictionary<TKey, KeyValuePair<DateTime, TValue>> items = new Dictionary<TKey, KeyValuePair<DateTime, TValue>>();

        public KeyValueCache(int maxCount, TimeSpan lifetime)
        {
            this.maxCount = maxCount;
            this.lifetime = lifetime;
        }

        public TValue GetItem(TKey key)
        {
            lock (items)
            {
                KeyValuePair<DateTime, TValue> item;
                if (!items.TryGetValue(key, out item))
                    return default(TValue);

                if (DateTime.Now - item.Key > lifetime)
                {
                    items.Remove(key);
                    return default(TValue);
                }

                return item.Value;
            }
        }

        public void AddToCache(TKey key, TValue value)
        {
            lock (items)
            {
                if (!items.ContainsKey(key) && items.Count >= maxCount)
                    items.Remove(items.OrderBy(x => x.Value.Key).First().Key);

                items[key] = new KeyValuePair<DateTime, TValue>(DateTime.Now, value);
            }
        }
    }
}
