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
            var data = hand.GetStreetData(Street);
            if (data == null)
                return false;

            var actions = data.Actions.Where(x => x.Type != ActionTypes.Fold || x.Nickname == nickname).ToList();
            var rows = Actions.GroupBy(x => x.Row).OrderBy(x => x.Key).ToList();
            if (rows.Count > actions.Count)
                return false;

            for (int i = 0; i < rows.Count; i++)
            {
                if (!rows[i].Any(x => x.Hits(actions[i], nickname)))
                    return false;
            }
            return true;
        }
    }
}
