using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved filter: conditions per street (at most one entry per street, only non-default
    /// streets are kept) and hand options keyed by HandOptionParameters.
    /// </summary>
    [ProtoContract]
    public class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();

        /// <summary>
        /// True: a hand hits when any street hits; false: every stored street must hit.
        /// </summary>
        [ProtoMember(2)]
        public bool IsStreetsOR;

        [ProtoMember(3)]
        public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();

        [ProtoMember(4)]
        public bool IsAutoDescriptionHidden;

        /// <summary>
        /// The preflop diagram also shows the hands where the player's last action in the filter was
        /// another one than the hit action.
        /// </summary>
        [ProtoMember(5)]
        public bool BuildSecondDiagram;

        /// <summary>
        /// Short ids of the filter groups that the postflop diagram splits the hands into.
        /// </summary>
        [ProtoMember(6)]
        public List<int> PostflopGroupsIds = new List<int>();

        /// <summary>
        /// Whether the filter's decision (its last player action) is on the preflop; without player actions, whether
        /// it stores the preflop only. FilterCheckProxy sets CheckFilterData.IsPreflopFilter by the same rule.
        /// </summary>
        public bool IsPreflopFilter()
        {
            var decision = Streets.OrderBy(x => x.Street).LastOrDefault(x => x.Actions.Any(a => a.IsPlayersAction));
            return decision != null
                ? decision.Street == ZenreVex.Poker.Streets.Preflop
                : Streets.All(x => x.Street == ZenreVex.Poker.Streets.Preflop);
        }

        /// <summary>
        /// Whether the filter's data depends on the board: it splits the hands into postflop groups (made hands and
        /// draws on the board).
        /// </summary>
        public bool DependsOnBoard()
        {
            return GetPostflopGroupsIds().Count > 0;
        }

        /// <summary>
        /// Whether the filter's data depends on the player's hole cards (which PokerStars lets a HUD show only from
        /// the hands they were shown in): its postflop groups or its second preflop diagram are made from them.
        /// </summary>
        public bool DependsOnHoleCardsPs()
        {
            return GetPostflopGroupsIds().Count > 0 || BuildSecondDiagram;
        }

        public List<int> GetPostflopGroupsIds()
        {
            return PostflopGroupsIds;
        }

        /// <summary>
        /// Null when the filter stores nothing for the street.
        /// </summary>
        public StreetFilterOptions GetStreetOptions(Streets street)
        {
            return Streets.FirstOrDefault(x => x.Street == street);
        }

        /// <summary>
        /// Whether the hand hits the filter's streets for the player named: any stored street
        /// (IsStreetsOR) or every one; a filter that stores no street hits every hand.
        /// </summary>
        public bool Hits(Hand hand, string nickname)
        {
            if (Streets.Count == 0)
                return true;
            return IsStreetsOR ? Streets.Any(x => x.Hits(hand, nickname)) : Streets.All(x => x.Hits(hand, nickname));
        }
    }
}
