/*
 * Places a HUD element inside a HUD area that extends the table window by a gap on every side. The
 * seat's origin and the user's stored delta are both fractions of the table size. Each is scaled
 * to the window, and the gap is added. A position that falls outside the area discards the stored
 * deltas and returns the plain origin instead.
 */
using System;
using System.Windows;
using Common;

namespace ZenreVex.Hud
{
	public class HudDeltaHelper
	{
		public static Point GetPosition(HudDeltaParams pars, Size tableWindowAreSize, Size hudAreaGap)
		{
			// Example: a window of 800x600, a gap of 20x10, an origin of (0.5,0.5) and a delta of
			// (0.1,0) scale to (400,300), shift to (420,310), then shift to (500,310).
			var hudPositionDelta = ConfigHudDeltas.I.GetDelta(pars);
			var pos = HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize)
				.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
				.Shift(hudAreaGap.Width, hudAreaGap.Height)
				.Shift(hudPositionDelta.X * tableWindowAreSize.Width, hudPositionDelta.Y * tableWindowAreSize.Height);
			if (IsInVisibleArea(pos, tableWindowAreSize, hudAreaGap))
			{
				return pos;
			}

			// Every delta that Hits these params is removed and saved, so later calls also get the
			// plain origin.
			ConfigHudDeltas.I.HudUserDeltas.RemoveAll(x => x.Hits(pars));
			ConfigHudDeltas.I.Save();
			return HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize)
				.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
				.Shift(hudAreaGap.Width, hudAreaGap.Height);
		}

		public static bool IsInVisibleArea(Point point, Size tableWindowAreaSize, Size hudAreaGap)
		{
			var hudAreaSize = GetHudAreaSize(tableWindowAreaSize, hudAreaGap);
			return (0d <= point.X) && (point.X <= hudAreaSize.Width) && (0d <= point.Y) && (point.Y <= hudAreaSize.Height);
		}

		public static Size GetHudAreaSize(Size tableWindowAreaSize, Size hudAreaGap)
		{
			// The gap surrounds the table on both sides, so it counts twice per axis.
			var hudAreaSize = new Size(tableWindowAreaSize.Width + 2 * hudAreaGap.Width, tableWindowAreaSize.Height + 2 * hudAreaGap.Height);
			return hudAreaSize;
		}

		public static Point GetDeltaToHitVisibleArea(Point position, Size hudAreaSize)
		{
			// The point is clamped to [0,size] on each axis, and the clamp's offset is returned,
			// which is zero inside. Example: (-5,50) in a 100x100 area clamps to (0,50), which
			// gives (5,0).
			var result = new Point(Math.Max(0, Math.Min(position.X, hudAreaSize.Width)), Math.Max(0, Math.Min(position.Y, hudAreaSize.Height)));
			return new Point(result.X - position.X, result.Y - position.Y);
		}
	}
}
