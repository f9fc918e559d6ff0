using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A span of time from StartDate (included) to EndDate (left out).
    /// </summary>
    public class DateTimeRange
    {
        public DateTime StartDate;
        public DateTime EndDate;

        public DateTimeRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public bool Contains(DateTime date)
        {
            return date >= StartDate && date < EndDate;
        }
    }
}
