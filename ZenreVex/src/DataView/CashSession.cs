using System;
using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One cash session: hands played one after another with no break longer than the sessions
    /// gap, and their winnings.
    /// </summary>
    public class CashSession
    {
        public readonly List<ReportHandData> Hands = new List<ReportHandData>();

        public WinningsReportRow Winnings { get; }

        public CashSession(DateTime start)
        {
            Winnings = new WinningsReportRow(start);
        }

        public DateTime Start => Hands[0].Date;

        public DateTime End => Hands[Hands.Count - 1].Date;

        public TimeSpan Duration => End - Start;

        public void Add(ReportHandData hand)
        {
            Hands.Add(hand);
            Winnings.Add(hand);
        }
    }
}
