using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Walks the editor's view-model tree: up through IHasParent.Parent, down through
    /// IParent.GetChildren.
    /// </summary>
    public static class ViewModelTreeHelper
    {
        public static T FindParent<T>(object item) where T : class
        {
            return (item as IHasParent)?.FindParent<T>();
        }

        /// <summary>The parents from the nearest to the root.</summary>
        public static IEnumerable<object> GetAllParents(this IHasParent item)
        {
            object parent = item.Parent;
            while (parent != null)
            {
                yield return parent;
                parent = (parent as IHasParent)?.Parent;
            }
        }

        /// <summary>All descendants, depth first.</summary>
        public static IEnumerable<object> GetAllChildren(this IParent item)
        {
            foreach (var child in item.GetChildren().Where(x => x != null))
            {
                yield return child;
                if (child is IParent parent)
                    foreach (var grandChild in parent.GetAllChildren())
                        yield return grandChild;
            }
        }
    }
}
