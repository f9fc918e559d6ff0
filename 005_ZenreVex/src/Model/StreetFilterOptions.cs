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
        /// Whether the street's line fits, for the player named: the street's actions, without the
        /// other players' folds, are taken from the street's start, one for each row (ActionInFilter.Row,
        /// in order), and each must fit one action of its row. A street the hand never reached misses.
        /// </summary>
        public bool Hits(Hand hand, string nickname)
        {
            if (Actions.Count == 0)
                return hand.GetStreetData(Street) != null;
            var decision = GetDecision(hand, nickname);
            return decision != null && Actions.Where(x => x.Row == Actions.Max(a => a.Row)).Any(x => x.Hits(decision, nickname));
        }

        /// <summary>
        /// The hand's action at the street's last row (the decision) when the rows before it fit as in Hits
        /// and that action is the actor's of the row: the player named's for a player's action, another's
        /// otherwise. Null when the hand does not reach it or the street has no rows.
        /// </summary>
        public ActionInHand GetDecision(Hand hand, string nickname)
        {
            var data = hand.GetStreetData(Street);
            if (data == null)
                return null;

            var actions = data.Actions.Where(x => x.Type != ActionTypes.Fold || x.Nickname == nickname).ToList();
            var rows = Actions.GroupBy(x => x.Row).OrderBy(x => x.Key).ToList();
            if (rows.Count == 0 || rows.Count > actions.Count)
                return null;

            for (int i = 0; i < rows.Count - 1; i++)
            {
                if (!rows[i].Any(x => x.Hits(actions[i], nickname)))
                    return null;
            }
            var decision = actions[rows.Count - 1];
            return rows.Last().Any(x => x.IsPlayersAction == (decision.Nickname == nickname)) ? decision : null;
        }
    }
}
