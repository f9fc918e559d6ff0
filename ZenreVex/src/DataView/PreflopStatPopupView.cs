namespace ZenreVex.DataView
{
    /// <summary>
    /// The stat popup of a preflop filter (see FilterStatPopupView).
    /// </summary>
    public class PreflopStatPopupView : FilterStatPopupView
    {
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
            : base(filterId, data, context)
        {
        }
    }
}
