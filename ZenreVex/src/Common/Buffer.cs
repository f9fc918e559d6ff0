namespace ZenreVex.Common
{
    /// <summary>
    /// The editor's own clipboard: the last thing copied, read back by its type.
    /// </summary>
    public static class Buffer
    {
        private static object data;

        public static void SetData(object value)
        {
            data = value;
        }

        /// <summary>The copied object if it is a T, otherwise the default of T.</summary>
        public static T GetData<T>()
        {
            return data is T value ? value : default(T);
        }
    }
}
