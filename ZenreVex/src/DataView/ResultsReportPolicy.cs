/*
 * Groups report hands by game type, leaving ReportGameType.FromReportHandData to derive each
 * hand's group.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class ResultsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return ReportGameType.FromReportHandData(reportHandData);
        }
    }
}
