/*
 * Records one hand in a preflop diagram cell, stored under protobuf members 1 to 7.
 */
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand in a preflop diagram cell (the 169 starting hands, PocketCardsExtensions.GetPreflopCellNmb).
    /// </summary>
    [ProtoContract]
    public class PreflopCellHandData
    {
        [ProtoMember(1)]
        public int CellNmb;

        [ProtoMember(2)]
        public int HandId;

        [ProtoMember(3)]
        public bool IsVsHero;

        [ProtoMember(4)]
        public ushort DateHash;

        /// <summary>
        /// Sorts the hand into RaiseHands or CallHands in GetDataProxy.
        /// </summary>
        [ProtoMember(5)]
        public bool IsRaise;

        [ProtoMember(6)]
        public int BetSizingId;

        [ProtoMember(7)]
        public double ActionProfit;

        public PreflopCellHandData Clone()
        {
            // A shallow copy is enough because every field is a value type.
            return (PreflopCellHandData)MemberwiseClone();
        }
    }
}
