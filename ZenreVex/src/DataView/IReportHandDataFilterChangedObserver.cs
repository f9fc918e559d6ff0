namespace ZenreVex.DataView
{
    /// <summary>
    /// Told when the hand part of a report filter is edited.
    /// </summary>
    public interface IReportHandDataFilterChangedObserver
    {
        void OnReportHandDataFilterChanged(ReportHandDataFilter filter);
    }
}
