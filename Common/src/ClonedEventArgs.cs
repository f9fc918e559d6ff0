namespace Common
{
    /// <summary>
    /// Input arguments for events: OnCloned
    /// </summary>
    public class ClonedEventArgs<T>
    {
        /// <summary>
        /// Original object
        /// </summary>
        public T ObjectToClone;

        /// <summary>
        /// Clone
        /// </summary>
        public T Clon;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectToClone">Original object</param>
        /// <param name="clon">Clone</param>
        public ClonedEventArgs(T objectToClone, T clon)
        {
            // Both values are stored as given; nothing is copied here, so the handler sees the
            // same instances the raiser passed.
            this.ObjectToClone = objectToClone;
            this.Clon = clon;
        }
    }
}
