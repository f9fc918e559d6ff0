using ProtoBuf;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
    /// <summary>
    /// A bet sizing of a filter: the action type on a hand stage, the range of its amount and of the
    /// effective stack, both measured on one scale (ToPot, InBB, InM or ToPrevAction: the first set
    /// one counts), and whether the action must be, or must not be, all-in.
    /// </summary>
    [ProtoContract]
    public class BetSizingOption
    {
        [ProtoMember(1)]
        public ActionTypes ActionType;

        [ProtoMember(2)]
        public HandStage HandStage;

        [ProtoMember(3)]
        public Range AmountRange = Range.ZeroToInf;

        [ProtoMember(4)]
        public Range StacksizeToXRange = Range.ZeroToInf;

        [ProtoMember(5)]
        public bool IsAllin;

        [ProtoMember(6)]
        public bool NotAllin;

        [ProtoMember(7)]
        public bool ToPot;

        [ProtoMember(8)]
        public bool InBB;

        [ProtoMember(9)]
        public bool InM;

        [ProtoMember(10)]
        public bool ToPrevAction;
    }
}
