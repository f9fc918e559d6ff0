using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary>The public instance fields of the type that carry attribute TAttribute.</summary>
        public static IEnumerable<System.Reflection.FieldInfo> GetFieldsWithAttribute<TAttribute>(this System.Type type) where TAttribute : System.Attribute
        {
            return type.GetFields().Where(x => System.Attribute.IsDefined(x, typeof(TAttribute)));
        }

        /// <summary>
        /// A plain cast written as a call, so it can end a chain: obj.Cast&lt;IList&gt;().
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }

        /// <summary>
        /// A database value or boxed number as an int.
        /// </summary>
        public static int ToInt(this object obj)
        {
            return System.Convert.ToInt32(obj, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs the action on the object and returns the object, so it can be passed on in one expression.
        /// </summary>
        public static T Do<T>(this T obj, System.Action<T> action)
        {
            action(obj);
            return obj;
        }

        /// <summary>
        /// The nearest object of type T up the Parent chain, not counting obj itself; null if none.
        /// </summary>
        public static T FindParent<T>(this IHasParent obj) where T : class
        {
            object parent = obj.Parent;
            while (parent != null)
            {
                if (parent is T result)
                    return result;
                parent = (parent as IHasParent)?.Parent;
            }
            return null;
        }
    }
}
