/*
 * Groups report hands by their fish count, which is returned as the report group key.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class FishCountReportPolicy : IReportGroupPolicy
    {
        #region Implementation of IReportGroupPolicy

        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.FishCount;
        }

        #endregion
    }
}
