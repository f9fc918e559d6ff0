namespace ZenreVex.DataView
{
    /// <summary>
    /// Told when the user applies another report filter.
    /// </summary>
    public interface IReportFilterChangedObserver
    {
        void OnReportFilterChanged(ReportFilter filter);
    }
}
