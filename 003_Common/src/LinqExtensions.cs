using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class LinqExtensions
    {
        public static string AggregateToStr(this IEnumerable<string> items, string delimiter)
        {
            return string.Join(delimiter ?? "", items);
        }

        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> toStr, string delimiter = null)
        {
            return string.Join(delimiter ?? "", items.Select(toStr));
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items.ToList())
                action(item);
        }

        /// <summary>
        /// Index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            var i = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Sorts the list in place by the key (stable) and returns it.
        /// </summary>
        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> key)
        {
            var sorted = list.OrderBy(key).ToList();
            list.Clear();
            list.AddRange(sorted);
            return list;
        }

        /// <summary>
        /// The first item with the largest key; throws on an empty sequence.
        /// </summary>
        public static T WithMaxValue<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
        {
            var comparer = Comparer<TKey>.Default;
            var found = false;
            var best = default(T);
            var bestKey = default(TKey);
            foreach (var item in items)
            {
                var itemKey = key(item);
                if (!found || comparer.Compare(itemKey, bestKey) > 0)
                {
                    best = item;
                    bestKey = itemKey;
                    found = true;
                }
            }
            if (!found)
                throw new InvalidOperationException("Sequence contains no elements");
            return best;
        }

        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> items, T value)
        {
            return items.Where(x => !EqualityComparer<T>.Default.Equals(x, value));
        }

        /// <summary>
        /// The item before the given one, or default when it is the first or not in the list.
        /// </summary>
        public static T PreviousTo<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default(T);
        }

        /// <summary>
        /// All items, starting at the first that matches and wrapping around to the ones before it.
        /// </summary>
        public static IEnumerable<T> EnumerateAllFromItem<T>(this IList<T> list, Func<T, bool> predicate)
        {
            var start = Math.Max(list.IndexOf(predicate), 0);
            for (var i = 0; i < list.Count; i++)
                yield return list[(start + i) % list.Count];
        }

        public static bool RemoveIfExists<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.Remove(key);
        }

        public static bool RemoveFirstIfExistst<T>(this List<T> list, Func<T, bool> predicate)
        {
            var index = list.IndexOf(predicate);
            if (index == -1)
                return false;
            list.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes every item that matches.
        /// </summary>
        public static int Remove<T>(this List<T> list, Func<T, bool> predicate)
        {
            return list.RemoveAll(x => predicate(x));
        }

        public static void AddOrAddToList<TKey, T>(this Dictionary<TKey, List<T>> dictionary, TKey key, T item)
        {
            if (!dictionary.TryGetValue(key, out var list))
                dictionary.Add(key, list = new List<T>());
            list.Add(item);
        }

        public static void AddOrAddToStr<TKey>(this Dictionary<TKey, string> dictionary, TKey key, string str)
        {
            dictionary.TryGetValue(key, out var value);
            dictionary[key] = value + str;
        }

        /// <summary>
        /// The value under the key, or default when the key is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }
    }
}
