using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How a hand met one bet-sizing option of a filter.
    /// </summary>
    public class BetSizingCheckData
    {
        public int Id;

        public BetSizingOptionKey BetSizingOption;

        public bool Case;

        public bool Opp;
    }
}
