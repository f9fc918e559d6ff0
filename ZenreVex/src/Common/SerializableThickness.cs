/*
 * Four edge widths stored as public fields with protobuf-net tags, with a conversion to a WPF
 * Thickness for display.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public partial class SerializableThickness
	{
		[ProtoMember(1)]
		public double Left;
		[ProtoMember(2)]
		public double Top;
		[ProtoMember(3)]
		public double Right;
		[ProtoMember(4)]
		public double Bottom;

		/// <summary>
		/// The parameterless constructor gives the serializer a way to create an instance before it
		/// fills the fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SerializableThickness()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SerializableThickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Puts the same value on every side, so 2 gives 2,2,2,2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SerializableThickness(double edge) : this(edge, edge, edge, edge)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double MaxEdgeValue()
		{
			// Returns the largest edge, e.g. 1,4,2,3 gives 4.
			return Math.Max(Math.Max(Left, Top), Math.Max(Right, Bottom));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Thickness ToThickness()
		{
			return new Thickness(Left, Top, Right, Bottom);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDefault()
		{
			// Uses exact comparison with zero, so an edge of 1e-9 already makes the thickness
			// non-default.
			return Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("{0},{1},{2},{3}", Left, Top, Right, Bottom);
		}
	}
}
