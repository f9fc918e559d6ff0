/*
 * Groups report hands by their big-blind amount, in dollars or chips, as the report group key.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class BbAmountReportPolicy : IReportGroupPolicy
    {
        #region Implementation of IReportGroupPolicy

        public object GetGroup(ReportHandData reportHandData)
        {   
            return reportHandData.BbAmountInDollarsOrChips;
        }

        #endregion
    }
}
