namespace Common
{
    using System;

    public static class DateTimeExtensions
    {
        public static bool AlmostEqual(
            this DateTime dateTime,
            DateTime other,
            double deviationMs = 1d
            )
        {
            // Strict comparison: a difference of exactly the deviation counts as not equal;
            // default tolerance is 1 ms.
            return Math.Abs((dateTime - other).TotalMilliseconds) < deviationMs;
        }

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // The difference lies between -6 and 6 because DayOfWeek values
            // are numbered 0 ~ 6.
            int diff = dt.DayOfWeek - startOfWeek;

            // If the result is negative, adding 7 will make it positive.
            if (diff < 0)
            {
                // Example: Sunday (0) minus Monday (1) gives -1, plus 7 gives 6 days back.
                diff += 7;
            }

            DateTime weekStart = dt.AddDays(-1 * diff);
            return weekStart.Date;
        }
    }
}
