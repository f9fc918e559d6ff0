using System.Collections.Generic;
using System.Linq;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Checks one (live or partial) hand against filters for each of its players.
    /// </summary>
    public class HandAnalyzer
    {
        private readonly Hand _hand;

        public readonly IActionHitsStatRanges ActionHitsStatRanges;

        public HandAnalyzer(Hand hand, IActionHitsStatRanges actionHitsStatRanges)
        {
            _hand = hand;
            ActionHitsStatRanges = actionHitsStatRanges;
        }

        /// <summary>
        /// The nicknames of the players for whom the filter's case happened in the hand; null when nobody's did.
        /// </summary>
        public List<string> CheckCases(FilterCheckProxy filterCheckProxy)
        {
            var result = _hand.Players
                .Where(x => filterCheckProxy.Check(_hand, x).HitCaseOpp.Case)
                .Select(x => x.Nickname)
                .ToList();
            return result.Count > 0 ? result : null;
        }
    }
}
