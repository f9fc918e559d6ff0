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
    }
}
