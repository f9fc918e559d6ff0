using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that holds others: the editor walks the tree down through GetChildren.
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }
}
