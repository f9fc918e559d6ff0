/*
 * Converts between date strings, DateTime values and a compact ushort day mask, and formats dates
 * as text relative to now. The mask holds the year offset from 2010 times 1000 plus the day of
 * year: ToDateHash builds it, IncrementDays moves it forward and ToDateTime turns it back into a
 * DateTime.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public static class DateExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime ToDate(this string dateStr)
		{
			DateTime dt;
			// Tries the date-only pattern first, then the pattern with a time, using the current
			// culture. When both fail the result is default(DateTime), which GetDaysString treats
			// as no date.
			if (!DateTime.TryParseExact(dateStr, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out dt)
				&& !DateTime.TryParseExact(dateStr, "dd/MM/yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dt))
			{
				dt = new System.DateTime();
			}

			return dt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToShortDateBy1Year(this DateTime date)
		{
			// Dates less than 365 days back drop the year, so 1 Feb gives "1/2". Older dates use
			// the culture's short date.
			if ((DateTime.Now - date).TotalDays < 365)
				return string.Format("{0}/{1}", date.Day, date.Month);

			return date.ToShortDateString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort ToDateHash(this DateTime datetime)
		{
			// E.g. 1 Feb 2015 gives 5 * 1000 + 32 = 5032.
			return (ushort)((datetime.Year - 2010) * 1000 + datetime.DayOfYear);
		}

		/// <summary>
		/// True when the date mask lies between the two masks, both included.
		/// </summary>
		public static bool IsInRange(this int dateMask, ushort startDate, ushort endDate)
		{
			return startDate <= dateMask && dateMask <= endDate;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort IncrementDays(this ushort date, ushort daysToincrement)
		{
			int year, days;
			// The mask as ToDateHash writes it: year offset times 1000 plus the day of year. A day
			// count over 365 carries into the year.
			days = date % 1000;
			year = date / 1000;

			days += daysToincrement;
			// Carries into the year at most once: 5360 plus 10 gives day 370, which becomes day 5
			// of the next year, 6005.
			if (days > 365)
			{
				days -= 365;
				year++;
			}

			return (ushort)(year * 1000 + days);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime ToDateTime(this ushort date)
		{
			// Reverses ToDateHash: 5032 is 1 Jan 2015 plus 31 days, which is 1 Feb 2015.
			return new DateTime(2010 + date / 1000, 1, 1) + new TimeSpan(date % 1000 - 1, 0, 0, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDaysString(this DateTime date)
		{
			if (date == DateTime.MinValue)
				return null;

			var timeSpan = System.DateTime.Now - date;
			var daysPassedDouble = timeSpan.TotalDays;
			if (daysPassedDouble < 1)
			{
				return "today";
			}
			if (daysPassedDouble < 2)
			{
				return "yesterday";
			}
			if (daysPassedDouble < 90)
			{
				return Math.Round(daysPassedDouble) + " d. ago";
			}
			timeSpan = System.DateTime.Now - date;
			// Beyond 90 days it counts 30-day months, rounded, so 120 days gives "4 m. ago".
			return Math.Round(timeSpan.TotalDays / 30) + " m. ago";
		}
	}
}
