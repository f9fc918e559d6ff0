/*
 * Computes a seat's HUD anchor in table-relative coordinates: seat 0 gets a fixed point, and other
 * seats lie on an ellipse.
 */
using System;
using System.Windows;

namespace ZenreVex.Hud {
	public class HudOriginsProvider {
		public static Point GetOrigin(int seatNmb, int tableSize) {
			if (seatNmb == 0) {
				return new Point(0.607940446650124, 0.051457975986277875);
			}
			Point origin = new Point();
			const double a = 1;
			const double b = 0.68;
			double e = Math.Sqrt(1 - Math.Pow(b / a, 2));
			double d = 90 - GetAlpha(seatNmb, tableSize);
			double cosd = Math.Cos(6.28 * d / 360);
			double sind = Math.Sin(6.28 * d / 360);
			double r = b / Math.Sqrt(1 - (Math.Pow(e, 2) * Math.Pow(cosd, 2)));
			origin.X = ((r * cosd) + a) / 2 * 0.9;
			origin.Y = (1 - ((r * sind) + b) / 2 * a / b) * 0.8;
			return origin;
		}

		private static double GetAlpha(int a, int c) {
			// This is integer division, so a 9-seat table gives 40 degrees per seat and puts seat
			// 3 at 80.
			return 360 / c * (a - 1);
		}
	}
}
