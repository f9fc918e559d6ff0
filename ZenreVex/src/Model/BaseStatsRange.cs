using ProtoBuf;
using ZenreVex.DataModel;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
    /// <summary>
    /// Ranges of a player's base stats (VPIP and PFR in percent, hands); a player hits them when
    /// each of his base stats lies in its range. The default ranges take every player.
    /// </summary>
    [ProtoContract]
    public class BaseStatsRange
    {
        [ProtoMember(1)]
        public Range Vpip = Range.ZeroToInf;

        [ProtoMember(2)]
        public Range Pfr = Range.ZeroToInf;

        [ProtoMember(3)]
        public Range Hands = Range.ZeroToInf;

        public bool IsDefault()
        {
            return Vpip.IsZeroToInf && Pfr.IsZeroToInf && Hands.IsZeroToInf;
        }

        /// <summary>A player without base stats hits only the default ranges.</summary>
        public bool Hits(PlayerBaseStatsData data)
        {
            if (IsDefault())
                return true;
            if (data == null)
                return false;
            return Vpip.Contains(data.Vpip) && Pfr.Contains(data.Pfr) && Hands.Contains(data.Hands);
        }
    }
}
