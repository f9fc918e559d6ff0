/*
 * Groups a hand's seat position for a positions report by folding several positions into UTG or
 * MP, so that their rows combine.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportPolicy : IReportGroupPolicy
    {
        private const int EarlyPositionsMask = 896;
        private const int MiddlePositionsMask = 112;

        public object GetGroup(ReportHandData reportHandData)
        {
            // Six-handed MP1 and MP2 skip the masks: MP1 becomes UTG and MP2 becomes MP. Every
            // other case goes through the bit tests below, early mask first, and otherwise keeps
            // its own position.
            if (reportHandData.TableSize != 6 ||
                reportHandData.Position != Positions.MP1 && reportHandData.Position != Positions.MP2)
            {
                if (((int)reportHandData.Position & EarlyPositionsMask) > 0)
                    return Positions.UTG;

                if (((int)reportHandData.Position & MiddlePositionsMask) > 0)
                    return Positions.MP;

                return reportHandData.Position;
            }

            return reportHandData.Position == Positions.MP1 ? Positions.UTG : Positions.MP;
        }
    }
}
