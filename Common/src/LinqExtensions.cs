using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class LinqExtensions
    {
        public static System.Collections.ObjectModel.ObservableCollection<TResult> ToObservableCollection<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return new System.Collections.ObjectModel.ObservableCollection<TResult>(items.Select(selector));
        }

        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new System.Collections.ObjectModel.ObservableCollection<T>(items);
        }

        /// <summary>Adds the item unless the list holds it already.</summary>
        public static void AddIfNotContains<T>(this ICollection<T> items, T item)
        {
            if (!items.Contains(item))
                items.Add(item);
        }

        public static bool RemoveIfExists<T>(this ICollection<T> items, T item)
        {
            return items.Remove(item);
        }

        /// <summary>Runs the action on each item as it passes, lazily.</summary>
        public static IEnumerable<T> ForEachAndSelect<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
                yield return item;
            }
        }

        /// <summary>
        /// Passes the items on, skipping each item whose evaluation throws (the exception goes to
        /// onException when given).
        /// </summary>
        public static IEnumerable<T> CatchExceptions<T>(this IEnumerable<T> items, Action<Exception> onException)
        {
            using (var enumerator = items.GetEnumerator())
            {
                while (true)
                {
                    T current;
                    try
                    {
                        if (!enumerator.MoveNext())
                            yield break;
                        current = enumerator.Current;
                    }
                    catch (Exception e)
                    {
                        onException?.Invoke(e);
                        continue;
                    }
                    yield return current;
                }
            }
        }

        /// <summary>The items that are not null.</summary>
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items) where T : class
        {
            return items.Where(x => x != null);
        }

        public static string AggregateToStr(this IEnumerable<string> items, string delimiter)
        {
            return string.Join(delimiter ?? "", items);
        }

        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> toStr, string delimiter = null)
        {
            return string.Join(delimiter ?? "", items.Select(toStr));
        }

        /// <summary>
        /// The enumerator's items as a sequence that can be enumerated again: each enumeration
        /// resets the enumerator first.
        /// </summary>
        public static IEnumerable<T> ToRepeatableIEnumerable<T>(this IEnumerator<T> enumerator)
        {
            enumerator.Reset();
            while (enumerator.MoveNext())
                yield return enumerator.Current;
            enumerator.Reset();
        }

        /// <summary>
        /// The first item that matches; when none does, a new one made with the arguments is added.
        /// </summary>
        public static T GetOrCreate<T>(this List<T> items, Func<T, bool> predicate, params object[] args)
        {
            var item = items.FirstOrDefault(predicate);
            if (item == null)
            {
                item = (T)Activator.CreateInstance(typeof(T), args);
                items.Add(item);
            }
            return item;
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
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var index = 0;
            foreach (var x in items)
            {
                if (EqualityComparer<T>.Default.Equals(x, item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Inserts the item at the index; an equal item already in the list is taken out first.
        /// </summary>
        public static void InsertAndRefresh<T>(this IList<T> list, int index, T item)
        {
            list.Remove(item);
            list.Insert(Math.Min(index, list.Count), item);
        }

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

        public static void AddOrSet<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
