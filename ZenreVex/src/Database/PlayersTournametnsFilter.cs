using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's filter in tournament mode: bounds on the player's finished tournaments
    /// and net win in USD (null: no bound); only an applied filter filters. A player with no
    /// finished tournament has an unknown count: it passes a count bound unless the matching
    /// Hide...Unknown is set.
    /// </summary>
    [ProtoContract]
    public class PlayersTournametnsFilter
    {
        [ProtoMember(1)]
        public bool IsApplied;

        [ProtoMember(2)]
        public bool HideTournamentsCountMinUnknown;

        [ProtoMember(3)]
        public bool HideTournamentsCountMaxUnknown;

        [ProtoMember(4)]
        public int? TournametnsCountMinValue;

        [ProtoMember(5)]
        public int? TournametnsCountMaxValue;

        [ProtoMember(6)]
        public double? NetWinUSDMinValue;

        [ProtoMember(7)]
        public double? NetWinUSDMaxValue;

        public bool IsDefault()
        {
            return !IsApplied || (TournametnsCountMinValue == null && TournametnsCountMaxValue == null && NetWinUSDMinValue == null && NetWinUSDMaxValue == null);
        }
    }
}
