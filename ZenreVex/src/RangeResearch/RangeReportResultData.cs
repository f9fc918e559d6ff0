using ProtoBuf;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The statistics of all players a range report found, summed as one player's.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public GameTypeStatData Data;

        [ProtoMember(2)]
        public int PlayersFound;
    }
}
