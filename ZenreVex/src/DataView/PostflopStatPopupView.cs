namespace ZenreVex.DataView
{
    /// <summary>
    /// The stat popup of a postflop filter (see FilterStatPopupView).
    /// </summary>
    public class PostflopStatPopupView : FilterStatPopupView
    {
        public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
            : base(filterId, data, context)
        {
        }
    }
}
