using System;
using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The summary of a built range report: the report and game type it was built for, and how many
    /// players were found, processed and loaded.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultHeader
    {
        [ProtoMember(1)]
        public int ReportId;

        [ProtoMember(2)]
        public int GameTypeOptionId;

        [ProtoMember(3)]
        public int PlayersFound;

        [ProtoMember(4)]
        public int PlayersProcessed;

        [ProtoMember(5)]
        public int PlayersLoaded;

        [ProtoMember(6)]
        public DateTime DateBuilt;

        public RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded)
        {
            ReportId = report.Id;
            GameTypeOptionId = report.GameTypeOptionId;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            DateBuilt = DateTime.Now;
        }
    }
}
