using System;
using ProtoBuf;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The whole report filter: the hands' filter, the tournaments' filter and the tournament
    /// rebuys range; saved with protobuf.
    /// </summary>
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter();

        [ProtoMember(3)]
        public Range RebuysRange = Range.ZeroToInf;

        /// <summary>Judged like the other ranges: it equals the default [0, inf].</summary>
        public bool IsRebuysRangeDefault => RebuysRange.IsZeroToInf;

        public bool HitsAllHands()
        {
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;
        }

        public bool Equals(ReportFilter other)
        {
            return ReportHandDataFilter.Equals(other.ReportHandDataFilter) &&
                   TournamentInfoFilter.Equals(other.TournamentInfoFilter) &&
                   RebuysRange.Equals(other.RebuysRange);
        }
    }
}
