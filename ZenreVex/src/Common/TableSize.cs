/*
 * A serializable row and column count for a table, compared by value, plus event args that carry
 * one.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public class TableSize : IEquatable<TableSize>
	{
		[ProtoMember(1)]
		public int Rows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[ProtoMember(2)]
		public int Columns
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableSize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(TableSize other)
		{
			// Equal when both counts match, and never equal to null. Object.Equals and GetHashCode
			// are not overridden, so == and hashed collections still compare references.
			return other != null && other.Rows == Rows && other.Columns == Columns;
		}
	}

	public class TableSizeEventArgs : EventArgs
	{
		public TableSize TableSize;
	}
}
