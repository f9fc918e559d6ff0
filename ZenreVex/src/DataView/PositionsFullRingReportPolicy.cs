/*
 * Groups report hands by the player's position at the table, returned as the report group key.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsFullRingReportPolicy : IReportGroupPolicy
    {
        #region Implementation of IReportGroupPolicy

        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Position;
        }

        #endregion
    }
}
