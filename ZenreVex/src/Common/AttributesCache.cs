/*
 * Reads the value of a TAttribute on the TKey field named by a key, through reflection on the
 * first request, then serves it from a dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class AttributesCache<TKey, TValue, TAttribute> where TAttribute : ISingleValueAttribute<TValue>
    {
        private Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue GetValue(TKey key)
        {
            if (!_cache.TryGetValue(key, out var value))
            {
                // key.ToString() must name a public field of TKey, as with enum members.
                var attribute = typeof(TKey).GetField(key.ToString())
                    .GetCustomAttributes()
                    .OfType<TAttribute>()
                    .OfType<ISingleValueAttribute<TValue>>()
                    .FirstOrDefault();

                // A missing attribute yields default(TValue), which is cached like any other
                // value, so reflection runs once per key.
                value = attribute == null ? default(TValue) : attribute.Value;

                _cache.Add(key, value);
            }

            return value;
        }
    }
}
