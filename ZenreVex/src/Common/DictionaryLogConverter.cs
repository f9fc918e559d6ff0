/*
 * Log converter that writes a Dictionary<TKey, TValue> as "key: value" text ending in a newline
 * per entry, or "null" for a null object.
 */
using Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class DictionaryLogConverter<TKey, TValue> : ILogConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(object obj)
        {
            if (obj == null) return "null";

            return obj.Cast<Dictionary<TKey, TValue>>().AggregateToStr(x => x.Key.ToString() + ": " + x.Value.ToString() + "\n");
        }
    }
}
