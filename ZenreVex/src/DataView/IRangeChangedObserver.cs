namespace ZenreVex.DataView
{
    /// <summary>
    /// Told when a range of a report filter is edited.
    /// </summary>
    public interface IRangeChangedObserver
    {
        void OnRangeChanged(Common.Range range);
    }
}
