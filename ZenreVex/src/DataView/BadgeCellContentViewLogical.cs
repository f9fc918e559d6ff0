using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A badge cell: the badge's name when the player's stats meet its condition, else nothing.
    /// </summary>
    public class BadgeCellContentViewLogical : TextBlockLogical
    {
        public BadgeCellContentViewLogical(BadgeCellContent content, StatisticsViewData data, StatisticsViewContext context)
        {
            var badge = content.BadgeId.GetEntity<Badge>();
            if (badge != null && badge.Hits(data.GameTypeStatData, context.IsPackPurchased))
                Text = badge.Name;
        }
    }
}
