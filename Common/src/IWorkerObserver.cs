namespace Common.Messaging
{
    /// <summary>
    /// Told when an EnumerationWorker has handled every item or was stopped.
    /// </summary>
    public interface IWorkerObserver
    {
        void OnCompleted();

        void OnStopped();
    }
}
