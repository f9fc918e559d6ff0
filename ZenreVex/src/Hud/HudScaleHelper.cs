/*
 * Gives the reference table size and the ratio of a table width to it, e.g. 1188 / 792 = 1.5.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Hud
{
	public static class HudScaleHelper
	{
		public static Size BaseTableSize = new Size(792, 546);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetScaleRatio(double tableClientWidth)
		{
			return tableClientWidth / BaseTableSize.Width;
		}
	}
}
