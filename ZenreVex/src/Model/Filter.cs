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
        /// it stores the preflop only. FilterCheckProxy sets CheckFilterData.IsPreflopFilter by it.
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
        /// Whether the hand hits the filter for the player named: its hand options and its streets, any
        /// stored street (IsStreetsOR) or every one; a filter that stores no street hits every hand whose
        /// options it passes.
        /// </summary>
        public bool Hits(Hand hand, string nickname)
        {
            if (!HitsHandOptions(hand, hand.GetPlayer(nickname)))
                return false;
            if (Streets.Count == 0)
                return true;
            return IsStreetsOR ? Streets.Any(x => x.Hits(hand, nickname)) : Streets.All(x => x.Hits(hand, nickname));
        }

        /// <summary>
        /// Whether the hand reaches the filter's decision for the player named with all else matched (the
        /// opportunity of its stat): the hand options pass and the last street's decision
        /// (StreetFilterOptions.GetDecision, in its row's situation) is reached while every other street
        /// hits; with IsStreetsOR, any street's decision. A filter that stores no street reaches every hand whose options it
        /// passes. decision is the hand's action at the decision (the last street's reached, with IsStreetsOR).
        /// </summary>
        public bool Reaches(Hand hand, string nickname, out ActionInHand decision)
        {
            decision = null;
            if (!HitsHandOptions(hand, hand.GetPlayer(nickname)))
                return false;
            if (Streets.Count == 0)
                return true;

            var streets = Streets.OrderBy(x => x.Street).ToList();
            if (IsStreetsOR)
                return (decision = streets.Select(x => x.GetDecision(hand, nickname)).LastOrDefault(x => x != null)) != null;
            decision = streets.Last().GetDecision(hand, nickname);
            return decision != null && streets.Take(streets.Count - 1).All(x => x.Hits(hand, nickname));
        }

        /// <summary>
        /// The hand options: the big blind, the chip sum, the ante and the number of players in ranges,
        /// zoom, the player on a blind and blinds posted out of queue.
        /// </summary>
        private bool HitsHandOptions(Hand hand, PlayerInHand player)
        {
            var position = player?.Position ?? Positions.None;
            if (!InRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight, hand.BBAmount) ||
                !InRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight, hand.Chipsum) ||
                !InRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight, hand.Ante) ||
                !InRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight, hand.Players.Count))
                return false;
            if (HandOptions.ContainsKey(HandOptionParameters.IsZoom) && !hand.IsZoom)
                return false;
            if (HandOptions.ContainsKey(HandOptionParameters.HeroOnBb) && position != Positions.BB)
                return false;
            if (HandOptions.ContainsKey(HandOptionParameters.HeroOnSB) && position != Positions.SB)
                return false;
            if (HandOptions.ContainsKey(HandOptionParameters.HeroOnSBOrBB) && position != Positions.SB && position != Positions.BB)
                return false;
            if (HandOptions.ContainsKey(HandOptionParameters.SomebodyPostedBlindsOutOfQueue) && !hand.SomebodyPostedBbOutOfQueue)
                return false;
            return true;
        }

        private bool InRange(HandOptionParameters left, HandOptionParameters right, double value)
        {
            double bound;
            if (HandOptions.TryGetValue(left, out bound) && value < bound)
                return false;
            if (HandOptions.TryGetValue(right, out bound) && value > bound)
                return false;
            return true;
        }
    }
}
