using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand to be drawn as a HandView: the hand, the player seen as hero and the filter group it was noted for.
    /// </summary>
    public class HandViewData
    {
        public Hand Hand;
        public string HeroName;
        public FilterGroup FilterGroup;

        public HandViewData(Hand hand, string heroName, FilterGroup filterGroup)
        {
            Hand = hand;
            HeroName = heroName;
            FilterGroup = filterGroup;
        }
    }
}
