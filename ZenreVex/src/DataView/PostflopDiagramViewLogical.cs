using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A postflop diagram cell: for each postflop group of its filter, the group's abbreviation with the share of
    /// the filter's postflop hands that reached it (ShowPercents) and their count (ShowHandsCount); in a row, or a
    /// column when IsVertical.
    /// </summary>
    public class PostflopDiagramViewLogical : FrameworkElementLogical
    {
        private readonly PostflopDiagramCellContent content;

        public PostflopDiagramViewLogical(PostflopDiagramCellContent content, StatisticsViewData data)
        {
            this.content = content;
            var filter = content.FilterId.GetFilter();
            var statData = data.GameTypeStatData?.GetStatData(content.FilterId);
            var proxy = filter == null ? null : statData?.GetPostlopDiagramDataProxy(filter, null, false);
            if (proxy == null)
                return;

            var total = statData.PostflopDiagramData.Hands.Count;
            var groups = Workflow.Get<Repository<FilterGroup>>().ListObjects;
            foreach (var group in proxy.Groups)
            {
                var count = group.Value.Count;
                Children.Add(new TextBlockLogical
                {
                    Text = groups.FirstOrDefault(x => x.ShortId == group.Key)?.Abbreviation
                           + (content.ShowPercents && total > 0 ? " " + Math.Round(count * 100.0 / total) + "%" : null)
                           + (content.ShowHandsCount ? " (" + count + ")" : null),
                    Margin = new Thickness(2, 0, 2, 0)
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return SetProperties(new StackPanel { Orientation = content.IsVertical ? Orientation.Vertical : Orientation.Horizontal });
        }
    }
}
