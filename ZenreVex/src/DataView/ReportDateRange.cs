using System;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The report's date range as the user chose it: one of the fixed spans, the last hours or
    /// days, or specific dates (DateStarts to DateEnds, both days included). Saved with protobuf.
    /// </summary>
    [ProtoContract]
    public class ReportDateRange : IEquatable<ReportDateRange>
    {
        [ProtoMember(1)] public bool AllTime;
        [ProtoMember(2)] public bool Today;
        [ProtoMember(3)] public bool Yesterday;
        [ProtoMember(4)] public bool ThisWeek;
        [ProtoMember(5)] public bool LastWeek;
        [ProtoMember(6)] public bool ThisMonth;
        [ProtoMember(7)] public bool LastMonth;
        [ProtoMember(8)] public bool ThisYear;
        [ProtoMember(9)] public bool LastYear;
        [ProtoMember(10)] public bool IsLastHoursSelected;
        [ProtoMember(11)] public bool IsLastDaysSelected;
        [ProtoMember(12)] public bool IsSpecificDatesSelected;
        [ProtoMember(13)] public int LastHoursCount;
        [ProtoMember(14)] public int LastDaysCount;
        [ProtoMember(15)] public DateTime DateStarts;
        [ProtoMember(16)] public DateTime DateEnds;

        /// <summary>
        /// The span as of now; null for all time (or when nothing is chosen).
        /// </summary>
        public DateTimeRange GetDateRange()
        {
            var now = DateTime.Now;
            var today = now.Date;
            // Weeks start on Monday.
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var month = new DateTime(today.Year, today.Month, 1);
            var year = new DateTime(today.Year, 1, 1);

            if (Today) return new DateTimeRange(today, today.AddDays(1));
            if (Yesterday) return new DateTimeRange(today.AddDays(-1), today);
            if (ThisWeek) return new DateTimeRange(monday, monday.AddDays(7));
            if (LastWeek) return new DateTimeRange(monday.AddDays(-7), monday);
            if (ThisMonth) return new DateTimeRange(month, month.AddMonths(1));
            if (LastMonth) return new DateTimeRange(month.AddMonths(-1), month);
            if (ThisYear) return new DateTimeRange(year, year.AddYears(1));
            if (LastYear) return new DateTimeRange(year.AddYears(-1), year);
            if (IsLastHoursSelected) return new DateTimeRange(now.AddHours(-LastHoursCount), now);
            if (IsLastDaysSelected) return new DateTimeRange(now.AddDays(-LastDaysCount), now);
            if (IsSpecificDatesSelected) return new DateTimeRange(DateStarts.Date, DateEnds.Date.AddDays(1));
            return null;
        }

        /// <summary>
        /// Whether the date lies in the range; every date does for all time.
        /// </summary>
        public bool Contains(DateTime date)
        {
            var range = GetDateRange();
            return range == null || range.Contains(date);
        }

        /// <summary>
        /// The dates count only for specific dates: otherwise DateEnds is the moment the range was
        /// made.
        /// </summary>
        public bool Equals(ReportDateRange other)
        {
            return other != null &&
                   AllTime == other.AllTime && Today == other.Today && Yesterday == other.Yesterday &&
                   ThisWeek == other.ThisWeek && LastWeek == other.LastWeek &&
                   ThisMonth == other.ThisMonth && LastMonth == other.LastMonth &&
                   ThisYear == other.ThisYear && LastYear == other.LastYear &&
                   IsLastHoursSelected == other.IsLastHoursSelected && IsLastDaysSelected == other.IsLastDaysSelected &&
                   IsSpecificDatesSelected == other.IsSpecificDatesSelected &&
                   LastHoursCount == other.LastHoursCount && LastDaysCount == other.LastDaysCount &&
                   (!IsSpecificDatesSelected || DateStarts == other.DateStarts && DateEnds == other.DateEnds);
        }
    }
}
