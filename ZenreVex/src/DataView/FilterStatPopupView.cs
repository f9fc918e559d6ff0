using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The stat popup of a filter: the filter's name and the stat value with its cases and opportunities. A
    /// locked filter without its pack shows "--".
    /// </summary>
    public class FilterStatPopupView : UserControl
    {
        public FilterStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
        {
            var filter = filterId.GetFilter();
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = filter?.Name, FontWeight = System.Windows.FontWeights.Bold });

            var statData = data.StatData;
            if (statData == null || filter == null || filter.IsLocked && !context.IsPackPurchased(filter.PackId))
            {
                panel.Children.Add(new TextBlock { Text = "--" });
            }
            else
            {
                var value = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);
                panel.Children.Add(new TextBlock { Text = string.Format("{0} ({1}/{2})", value.ValueString, value.Cases, value.Opps) });
            }

            Content = panel;
        }
    }
}
