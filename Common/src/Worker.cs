namespace Common
{
    /// <summary>
    /// A job that runs in the background between Start and Stop. Stop only asks: the job checks
    /// StopRequested and ends its work; IsStopping stays set until the subclass clears it.
    /// </summary>
    public abstract class Worker
    {
        private volatile bool stopRequested;
        private volatile bool isStopping;

        public bool StopRequested
        {
            get { return stopRequested; }
        }

        public bool IsStopping
        {
            get { return isStopping; }
            protected set { isStopping = value; }
        }

        public virtual void Start()
        {
            stopRequested = false;
        }

        public virtual void Stop()
        {
            stopRequested = true;
            isStopping = true;
        }
    }
}
