using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A saved range research report: which players it looks at and the popup it shows with.
    /// </summary>
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)]
        public bool IsReg;

        [ProtoMember(2)]
        public bool IsFish;

        [ProtoMember(3)]
        public Guid ColorMarkerId;

        [ProtoMember(4)]
        public int GameTypeOptionId;

        [ProtoMember(5)]
        public int PopupProfileId;

        [ProtoMember(6)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();

        [ProtoMember(7)]
        public StatisticalExpression Expression = new StatisticalExpression();

        /// <summary>The room of the players; null: all rooms.</summary>
        [ProtoMember(8)]
        public Rooms? Room;
    }
}
