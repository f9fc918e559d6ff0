using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Finds saved entities of a kind by text.
    /// </summary>
    public interface ISearchEntityService<T> where T : MultiEntity
    {
        List<T> Search(string text);
    }
}
