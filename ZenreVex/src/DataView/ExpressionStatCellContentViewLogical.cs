using System;
using System.Globalization;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// An expression stat's cell: the value of its expression over the player's stats ("--" without one), in the
    /// cell's font, coloured by the cell's ranges.
    /// </summary>
    public class ExpressionStatCellContentViewLogical : TextBlockLogical
    {
        public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> content, StatisticsViewData data, StatisticsViewContext context)
        {
            var value = content.EntityId.GetEntity<ExpressionStat>()?.Expression?.GetValue(data.GameTypeStatData, context.IsPackPurchased) ?? double.NaN;
            Text = double.IsNaN(value) ? "--" : Math.Round(value, 1).ToString(CultureInfo.InvariantCulture);
            FontOptions = (content.FontOptions ?? FontOptions.Default).Clone();
            FontOptions.Foreground = ColorRangesHelper.GetColor(content.ColorRanges, double.IsNaN(value) ? null : value) ?? FontOptions.Foreground;
        }
    }
}
