using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's filter in cash mode: bounds on the player's cash hands and net won
    /// (null: no bound) and ranges of his base stats; only an applied filter filters.
    /// </summary>
    [ProtoContract]
    public class PlayersCashFilter
    {
        [ProtoMember(1)]
        public bool IsApplied;

        [ProtoMember(2)]
        public int? HandsMinValue;

        [ProtoMember(3)]
        public int? HandsMaxValue;

        [ProtoMember(4)]
        public double? NetWonMinValue;

        [ProtoMember(5)]
        public double? NetWonMaxValue;

        [ProtoMember(6)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();

        public bool IsDefault()
        {
            return !IsApplied || (HandsMinValue == null && HandsMaxValue == null && NetWonMinValue == null && NetWonMaxValue == null && (BaseStatsRange == null || BaseStatsRange.IsDefault()));
        }
    }
}
