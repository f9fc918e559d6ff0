/*
 * Declares the protobuf-net base types for serialized model objects. ProtoObject is the root, and
 * its ProtoInclude tags let a stream record which subclass to build. MultiEntity is included as
 * tag 107 and serves as the base for named entities with an id. It keeps its own list of subtype
 * tags. The tag numbers are part of the stored format, so changing or reusing one stops existing
 * data from reading correctly.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	[ProtoInclude(101, typeof(Model.TextCellContent))]
	[ProtoInclude(102, typeof(Model.StatsTable))]
	[ProtoInclude(103, typeof(Model.StatPageItem))]
	[ProtoInclude(105, typeof(Model.StatCellContent))]
	[ProtoInclude(106, typeof(Model.NotesContainer))]
	[ProtoInclude(107, typeof(MultiEntity))]
	[ProtoInclude(108, typeof(Model.HandsContainer))]
	[ProtoInclude(109, typeof(Model.PreflopDiagramOptions))]
	[ProtoInclude(110, typeof(Model.Popup))]
	[ProtoInclude(111, typeof(Model.PostflopDiagramCellContent))]
	[ProtoInclude(112, typeof(Model.HandStrengthCardCell))]
	[ProtoInclude(113, typeof(Model.HandStrengthCardOperator))]
	[ProtoInclude(114, typeof(Model.HandStrengthCard))]
	[ProtoInclude(115, typeof(Model.NotesIconCellContent))]
	[ProtoInclude(116, typeof(Model.BadgeCellContent))]
	[ProtoInclude(117, typeof(Model.HandsCounterCellContent))]
	public class ProtoObject
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProtoObject()
		{
		}
	}

	/// <summary>
	/// Each ProtoInclude list belongs to its own type, so tags 10 to 25 here are separate from
	/// ProtoObject's tags. They must still not clash with this type's ProtoMember numbers 1 to 7.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[ProtoInclude(10, typeof(Model.Filter))]
	[ProtoInclude(11, typeof(Model.FilterGroup))]
	[ProtoInclude(12, typeof(Model.StatPage))]
	[ProtoInclude(13, typeof(Model.HudProfile))]
	[ProtoInclude(14, typeof(Model.PopupProfile))]
	[ProtoInclude(15, typeof(Model.PlayerTypeProfile))]
	[ProtoInclude(16, typeof(Model.TemplatedBorder))]
	[ProtoInclude(17, typeof(Model.TemplatedBackground))]
	[ProtoInclude(18, typeof(Model.TemplatedFont))]
	[ProtoInclude(19, typeof(Model.Template<BorderOptions>))]
	[ProtoInclude(20, typeof(Model.Template<FontOptions>))]
	[ProtoInclude(21, typeof(Model.Template<Model.CellBackground>))]
	[ProtoInclude(22, typeof(Model.ExpressionStat))]
	[ProtoInclude(23, typeof(Model.Badge))]
	[ProtoInclude(24, typeof(RangeResearch.RangeReport))]
	[ProtoInclude(25, typeof(Model.PlayerAlias))]
	public class MultiEntity : ProtoObject, IComparable<MultiEntity>, global::Common.IHasId
	{
		[ProtoMember(1)]
		public int Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[ProtoMember(2)]
		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[ProtoMember(3)]
		public bool IsBase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[ProtoMember(4)]
		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[ProtoMember(5)]
		public string PackId;
		[ProtoMember(6)]
		public string PackName;
		[ProtoMember(7)]
		public bool IsHiddenInEditor;

		/// <summary>
		/// There is no stored flag behind this. An entity is locked whenever PackId has
		/// non-whitespace text, so clearing PackId unlocks it.
		/// </summary>
		public bool IsLocked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return !string.IsNullOrWhiteSpace(PackId);
			}
		}

		/// <summary>
		/// This property has no ProtoMember, so it is not written and comes back null after
		/// deserialization.
		/// </summary>
		public string PathDirectory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(MultiEntity other)
		{
			// Any entity sorts after null.
			if (other == null)
			{
				return 1;
			}
			// Ordinal comparison is case-sensitive and compares by character code, so "Zed" sorts
			// before "abc".
			return String.Compare(Name, other.Name, StringComparison.Ordinal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Returns null when Name is unset.
			return Name;
		}
	}
}
