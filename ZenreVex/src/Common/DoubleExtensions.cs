using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public static class DoubleExtensions
	{
		/// <summary>
		/// Rounding to 8 decimals removes binary floating error, so 0.1 + 0.2 becomes 0.3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double RoundDeviation(this double value)
		{
			return Math.Round(value, 8);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToStringOrInfinityChar(this double value, int? round = 2)
		{
			if (double.IsPositiveInfinity(value))
			{
				return "∞";
			}
			if (double.IsNegativeInfinity(value))
			{
				return "-∞";
			}

			if (round == null)
				return value.ToString(CultureInfo.InvariantCulture);

			return Math.Round(value, (int)round).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Exact millions are shortened, so 3000000 becomes "3M", while 2500000 falls through.
		/// Other values use the current culture's N2 format, with a trailing ".00" dropped, so 1234
		/// becomes "1,234".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToStringWithComma(this double value)
		{
			const int million = 1000000;

			if (value >= million)
			{
				if ((int)value % million == 0)
				{
					return ((int)value / million) + "M";
				}
			}

			var str = value.ToString("N2");
			if (str.EndsWith(".00"))
			{
				return str.Substring(0, str.Length - 3);
			}

			return str;
		}
	
		/// <summary>
		/// Within eps of zero (default 1e-6), so float noise like 0.1 + 0.2 - 0.3 counts as zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAlmostZero(this double value, double eps = 1e-6)
		{
			return Math.Abs(value) < eps;
		}

		/// <summary>
		/// Within eps of each other; equal infinities count as equal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAlmostEqual(this double value, double other, double eps = 1e-6)
		{
			return value == other || Math.Abs(value - other) < eps;
		}

		/// <summary>
		/// Math.Round to the given number of decimals, two by default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double Rounded(this double value, int decimals = 2)
		{
			return Math.Round(value, decimals);
		}
	}
}
