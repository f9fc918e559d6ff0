using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    public static class SearchHelper
    {
        /// <summary>
        /// The items whose text contains the searched text, ignoring case, those that start with it
        /// first; at most maxCount.
        /// </summary>
        public static List<T> SearchByContain<T>(string searchedText, IEnumerable<T> items, Func<T, string> text, int maxCount)
        {
            return items
                .Select(x => new { Item = x, Index = (text(x) ?? "").IndexOf(searchedText, StringComparison.OrdinalIgnoreCase) })
                .Where(x => x.Index >= 0)
                .OrderBy(x => x.Index == 0 ? 0 : 1)
                .Take(maxCount)
                .Select(x => x.Item)
                .ToList();
        }
    }
}
