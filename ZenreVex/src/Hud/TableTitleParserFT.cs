/*
 * Derives table flags from substrings of the title; any title without " Omaha " counts as Hold'em.
 */
using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleParserFT : ITableTitleDataHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			// TableName is the text before the first "-" minus one character, so "Table A - NL"
			// gives "Table A". A title without "-" makes Substring throw.
			var result = new TableTitleData
			{
				TableTitle = tableTitle,
				TableName = tableTitle.Substring(0, tableTitle.IndexOf("-", StringComparison.Ordinal) - 1),
			};

			result.IsCap = tableTitle.Contains("CAP") || tableTitle.Contains("Cap");
			result.IsTourney = tableTitle.Contains("Tournament");
			result.IsZoom = tableTitle.Contains(" Rush ");
			result.IsLimit = tableTitle.Contains("FL Hold'em");
			result.IsOmaha = tableTitle.Contains(" Omaha ");
			result.IsHoldem = !result.IsOmaha;

			return result;
		}
	}
}
