namespace Common
{
    /// <summary>
    /// Input arguments for events: OnCreated
    /// </summary>
    public class ObjectCreatedEventArgs<T>
    {
        /// <summary>
        /// New created object
        /// </summary>
        public T CreatedObject;

        /// <summary>
        /// True iff the new object is a clone.
        /// </summary>
        public bool IsCloned;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newObj">New created object</param>
        /// <param name="isCloned">True iff the new object is a clone.</param>
        public ObjectCreatedEventArgs(T newObj, bool isCloned)
        {
            // Fields are public and writable, so a handler can replace the created object after
            // the event is raised.
            this.CreatedObject = newObj;
            this.IsCloned = isCloned;
        }
    }
}
