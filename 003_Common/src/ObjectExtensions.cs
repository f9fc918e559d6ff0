namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A plain cast written as a call, so it can end a chain: obj.Cast&lt;IList&gt;().
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }

        /// <summary>
        /// Runs the action on the object and returns it, so it can stand in a chain:
        /// context.Clone().Do(c =&gt; c.IsHud = false).
        /// </summary>
        public static T Do<T>(this T obj, System.Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
