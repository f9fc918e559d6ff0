/*
 * Holds the change in a rectangle's position and size as four doubles, which can be scaled or
 * tested against a threshold.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public partial class DeltaSize
	{
		public double X, Y, Width, Height;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DeltaSize(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DeltaSize GetMultiplied(double multiplier)
		{
			return new DeltaSize(X * multiplier, Y * multiplier, Width * multiplier, Height * multiplier);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("{0},{1}; {2},{3}", X, Y, Width, Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsBiggerThan(double delta)
		{
			// True when any single component reaches delta in size, whatever its sign. A Width
			// change of -3 with delta 2 is enough.
			return Math.Abs(X) >= delta || Math.Abs(Y) >= delta || Math.Abs(Width) >= delta ||
				   Math.Abs(Height) >= delta;
		}
	}
}
