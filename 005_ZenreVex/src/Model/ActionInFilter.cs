using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// One action a filter looks for: its type, whose action it is, the positions and the
    /// parameters (flags stored as 1, ranges as Left/Right pairs).
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        [ProtoMember(1, IsRequired = true)]
        public ActionTypes Type;

        [ProtoMember(2)]
        public bool IsPlayersAction;

        [ProtoMember(3, IsRequired = true)]
        public Positions Positions;

        [ProtoMember(4)]
        public bool IsStatRangesAppliedToLeftVillains;

        /// <summary>
        /// 0 to 5, as the editor offers.
        /// </summary>
        [ProtoMember(5)]
        public int PlayerId;

        [ProtoMember(6)]
        public Dictionary<ActionParameters, double> Pars = new Dictionary<ActionParameters, double>();

        /// <summary>
        /// An action with no parameters asks for nothing beyond its type.
        /// </summary>
        public bool IsDefault()
        {
            return Pars.Count == 0;
        }
    }
}
