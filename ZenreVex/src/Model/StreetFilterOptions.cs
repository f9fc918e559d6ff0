using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The actions a filter asks for on one street.
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1, IsRequired = true)]
        public Streets Street;

        [ProtoMember(2)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();

        /// <summary>
        /// A street with no actions asks for nothing (as the editor's tab counts it).
        /// </summary>
        public bool IsDefault()
        {
            return Actions.Count == 0;
        }

        /// <summary>
        /// Whether the street's line fits, for the player named: its decision (GetDecision) is reached and
        /// fits one action of the last row. A street the hand never reached misses.
        /// </summary>
        public bool Hits(Hand hand, string nickname)
        {
            if (Actions.Count == 0)
                return hand.GetStreetData(Street) != null;
            var decision = GetDecision(hand, nickname);
            return decision != null && Actions.Where(x => x.Row == Actions.Max(a => a.Row)).Any(x => x.Hits(decision, nickname));
        }

        /// <summary>
        /// The hand's action at the street's last row (the decision), for the player named. The rows
        /// (ActionInFilter.Row, in order) follow the street's actions without the other players' folds: each row
        /// before the last is matched by the next action that fits one of its actions, after the previous row's
        /// match; another player's action that fits none is passed over, the player's own never (the street
        /// misses). The decision is, for a player's last row, the player's next action; for another's, the next
        /// other's action before the player's own that fits the row, else the first of them. Null when the hand
        /// does not reach it or it is not made in the situation of one of the last row's actions
        /// (ActionInFilter.Hits with situation).
        /// </summary>
        public ActionInHand GetDecision(Hand hand, string nickname)
        {
            var data = hand.GetStreetData(Street);
            if (data == null)
                return null;

            var actions = data.Actions.Where(x => x.Type != ActionTypes.Fold || x.Nickname == nickname).ToList();
            var rows = Actions.GroupBy(x => x.Row).OrderBy(x => x.Key).ToList();
            if (rows.Count == 0)
                return null;

            var next = 0;
            for (int i = 0; i < rows.Count - 1; i++)
            {
                var match = actions.Skip(next).FirstOrDefault(x => x.Nickname == nickname || rows[i].Any(a => a.Hits(x, nickname)));
                if (match == null || !rows[i].Any(a => a.Hits(match, nickname)))
                    return null;
                next = actions.IndexOf(match) + 1;
            }
            var last = rows.Last();
            var others = actions.Skip(next).TakeWhile(x => x.Nickname != nickname).ToList();
            var decision = last.Any(x => x.IsPlayersAction)
                ? actions.Skip(next).FirstOrDefault(x => x.Nickname == nickname)
                : others.FirstOrDefault(x => last.Any(a => a.Hits(x, nickname))) ?? others.FirstOrDefault();
            return decision != null && last.Any(x => x.Hits(decision, nickname, true)) ? decision : null;
        }
    }
}
