/*
 * Holds one hand's entry in a postflop diagram, stored under protobuf members 1 to 7, and copies
 * it with new lists so that a copy can change apart from its source.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand in a postflop diagram: the filter groups (short ids) and board groups it hit.
    /// </summary>
    [ProtoContract]
    public class PostflopCellHandData
    {
        [ProtoMember(1)]
        public int HandId;

        [ProtoMember(2)]
        public List<int> GroupsIds = new List<int>();

        [ProtoMember(3)]
        public bool IsVsHero;

        [ProtoMember(4)]
        public List<byte> BoardGroups = new List<byte>();

        [ProtoMember(5)]
        public ushort DateHash;

        /// <summary>
        /// Together with HandId, this identifies the entries that
        /// PostflopDiagramDataMemoryLight.AddHand removes when insert is false.
        /// </summary>
        [ProtoMember(6)]
        public int BetSizingId;

        [ProtoMember(7)]
        public double ActionProfit;

        public PostflopCellHandData Clone()
        {
            // The lists are copied, not shared, so the clones that AddData appends never share
            // lists with the source diagram.
            return new PostflopCellHandData
            {
                HandId = HandId,
                GroupsIds = new List<int>(GroupsIds),
                IsVsHero = IsVsHero,
                BoardGroups = new List<byte>(BoardGroups),
                DateHash = DateHash,
                BetSizingId = BetSizingId,
                ActionProfit = ActionProfit
            };
        }
    }
}
