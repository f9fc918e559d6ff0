using System;

namespace Common
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The form of a date in SQL text, e.g. 2020-01-15 9:05:00.
        /// </summary>
        public const string Format_yyyy_mm_dd_H_mm_ss = "yyyy-MM-dd H:mm:ss";

        public static DateTime Min(DateTime a, DateTime b)
        {
            return a < b ? a : b;
        }

        public static DateTime Max(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }
    }
}
