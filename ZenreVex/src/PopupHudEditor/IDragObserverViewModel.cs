namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor item that the view moves and resizes by dragging.
    /// </summary>
    public interface IDragObserverViewModel
    {
        void OnDragStarted(double actualWidth, double actualHeight);

        void OnDragCompleted();
    }
}
