namespace ZenreVex.Common
{
    /// <summary>
    /// Follows one drag of an item from start to end.
    /// </summary>
    public interface IDragObserver
    {
        void OnDragStarted();

        void OnDragDelta();

        void OnDragCompleted();
    }
}
