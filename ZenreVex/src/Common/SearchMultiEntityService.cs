using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Searches the registered Repository&lt;T&gt;: the entities whose name or description holds
    /// the text, ignoring case; empty text finds all.
    /// </summary>
    public class SearchMultiEntityService<T> : ISearchEntityService<T> where T : MultiEntity
    {
        public List<T> Search(string text)
        {
            var objects = Workflow.Get<Repository<T>>().ListObjects;
            if (string.IsNullOrEmpty(text))
                return objects.ToList();
            return objects.Where(x => Holds(x.Name, text) || Holds(x.Description, text)).ToList();
        }

        private static bool Holds(string value, string text)
        {
            return value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
