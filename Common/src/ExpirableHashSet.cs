using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// A set whose items expire a while after they were added (ten minutes unless told otherwise); expired items are
    /// dropped on each access.
    /// </summary>
    public class ExpirableHashSet<T>
    {
        private readonly Dictionary<T, DateTime> _items = new Dictionary<T, DateTime>();
        private readonly TimeSpan _lifetime;

        public ExpirableHashSet() : this(TimeSpan.FromMinutes(10))
        {
        }

        public ExpirableHashSet(TimeSpan lifetime)
        {
            _lifetime = lifetime;
        }

        public bool Contains(T item)
        {
            lock (_items)
            {
                RemoveExpired();
                return _items.ContainsKey(item);
            }
        }

        public void AddExpirable(T item)
        {
            lock (_items)
            {
                RemoveExpired();
                _items[item] = DateTime.UtcNow + _lifetime;
            }
        }

        private void RemoveExpired()
        {
            var now = DateTime.UtcNow;
            foreach (var key in _items.Where(x => x.Value <= now).Select(x => x.Key).ToList())
                _items.Remove(key);
        }
    }
}
