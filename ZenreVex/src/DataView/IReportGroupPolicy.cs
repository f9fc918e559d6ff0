using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Says which report row a hand belongs to: hands with equal groups make one row, whose title
    /// is the group.
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
