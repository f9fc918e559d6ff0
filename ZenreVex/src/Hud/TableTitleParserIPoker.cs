/*
 * Derives the table name and flags from the title in one initializer; IsHoldem is then set to the
 * negation of IsOmaha.
 */
using System;
using System.Runtime.CompilerServices;
using ClientServerCommon;

namespace ZenreVex.Hud
{
	public class TableTitleParserIPoker : ITableTitleDataHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			// TableName is the trimmed text before the first "|", so "Foo | Level 3" gives "Foo"
			// with IsTourney true. A title without "|" makes Substring throw.
			var result = new TableTitleData
			{
				TableTitle = tableTitle,
				TableName = tableTitle.Substring(0, tableTitle.IndexOf("|", StringComparison.Ordinal)).Trim(),
				IsTourney = tableTitle.Contains("| Level"),
				IsZoom = tableTitle.StartsWith("Speed "),
				IsLimit = tableTitle.Contains("FL Hold'em"),
				IsOmaha = tableTitle.Contains(" Omaha ")
			};

			result.IsHoldem = !result.IsOmaha;

			return result;
		}
	}
}
