namespace ZenreVex.Common
{
    /// <summary>
    /// The item that asks to be selected.
    /// </summary>
    public class SelectionInitiatedArgs
    {
        public SelectionInitiatedArgs(object source)
        {
            Source = source;
        }

        public object Source { get; private set; }
    }
}
