/*
 * Holds one set of show/hide conditions stored with protobuf-net: value ranges, position masks,
 * yes/no switches, and lists of filter ids and rooms. The constructor fixes the defaults, and the
 * static Default instance carries them. Reflection over the Initial, Dynamic and DescriptionIgnore
 * markers decides which fields differ from Default, which heading (INITIAL or DYNAMIC) each
 * differing field is described under, and which fields ReplaceOptions merges through
 * CopyNonDefaultValuesTo. A field is described by a property named after it plus "Description"
 * when one exists, and otherwise by its type. Several predicates summarize whether the conditions
 * can be decided when a hand starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using KellermanSoftware.CompareNetObjects;
using ProtoBuf;
using Application = System.Windows.Application;
using Bold = System.Windows.Documents.Bold;
using Brushes = System.Windows.Media.Brushes;
using Run = System.Windows.Documents.Run;

namespace ZenreVex.Model
{
	/// <summary>
	/// Initial fields appear under the INITIAL heading of the description and Dynamic ones under
	/// DYNAMIC. DescriptionIgnore keeps a field out of both, but every ProtoMember field still
	/// takes part in merging. Tag numbers are the stored identity of each field.
	/// </summary>
	[ProtoContract]
	public class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport
	{
		#region Properties

		[Initial, ProtoMember(1)]
		public Range InitialPlayersRange;

		[Initial, ProtoMember(2)]
		public Range BBRange;

		[Initial, ProtoMember(3)]
		public Range InitialStacksizeInMRange;

		[Initial, ProtoMember(4)]
		public Range EffInitialStacksizeInMRange;

		[Initial, ProtoMember(5)]
		public Range InitialStacksizeInBBRange;

		[Initial, ProtoMember(6)]
		public Range EffInitialStacksizeInBBRange;

		[Initial, ProtoMember(7)]
		public Range HandsRange;

		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it equals the type's zero
		/// default. Without it, a stored zero would be skipped and the constructor's AllPositions
		/// would come back on load.
		/// </summary>
		[Initial, ProtoMember(10, IsRequired = true)]
		public Positions Position;

		[Initial, ProtoMember(11, IsRequired = true)]
		public Positions HerosPosition;

		[Initial, ProtoMember(12)]
		public bool IsInPositionToHero;

		[Initial, ProtoMember(13)]
		public bool IsOutOfPositionToHero;

		[Initial, ProtoMember(14)]
		public bool IsReg;

		[Initial, ProtoMember(15)]
		public bool IsFish;

		/// <summary>
		/// The four street switches start true, so IsRequired is needed for a saved false to be
		/// written and survive loading.
		/// </summary>
		[Dynamic, DescriptionIgnore, ProtoMember(17, IsRequired = true)]
		public bool ShowOnPreflop;

		[Dynamic, DescriptionIgnore, ProtoMember(18, IsRequired = true)]
		public bool ShowOnFlop;

		[Dynamic, DescriptionIgnore, ProtoMember(19, IsRequired = true)]
		public bool ShowOnTurn;

		[Dynamic, DescriptionIgnore, ProtoMember(20, IsRequired = true)]
		public bool ShowOnRiver;

		[Initial, ProtoMember(21)]
		public Range HerosInitialStacksizeInBBRange;

		[Initial, ProtoMember(22)]
		public Range HerosInitialStacksizeInMRange;

		[Initial, ProtoMember(23)]
		public bool IsInPositionToHeroPreflop;

		[Initial, ProtoMember(24)]
		public bool IsOutOfPositionToHeroPreflop;

		[Dynamic, ProtoMember(26)]
		public Range PlayersLeftRange;

		[Initial, ProtoMember(27)]
		public bool IsZoom;

		[Initial, ProtoMember(28)]
		public bool IsPacific;

		[Initial, ProtoMember(29)]
		public Range Ante;

		[Initial, ProtoMember(30)]
		public Range EffInitialStackVsHeroInBB;

		[Initial, ProtoMember(31)]
		public Range EffInitialStackVsHeroInM;

		[Initial, ProtoMember(32)]
		public Range Chipsum;

		[Initial, ProtoMember(33)]
		public bool IsNotPacific;

		[Dynamic, ProtoMember(34)]
		public bool HideWhenPlayerFolded;

		/// <summary>
		/// Chooses whether FiltersToHit needs any one of its filters hit or all of them, as
		/// FiltersToHitDescription shows. It is left out of EqualsByReflection, IsDefault and both
		/// description field lists.
		/// </summary>
		[DescriptionIgnore, ProtoMember(35)]
		public bool IsIncludingFiltersOR;

		/// <summary>
		/// Same choice for ExcludingFilters; unlike the including switch it starts true, hence
		/// IsRequired.
		/// </summary>
		[DescriptionIgnore, ProtoMember(36, IsRequired = true)]
		public bool IsExcludingFiltersOR;

		[Dynamic, ProtoMember(38)]
		public bool IsPlayerDidOpenRaise;

		[Dynamic, ProtoMember(39)]
		public bool IsPlayerDid3bet;

		[Dynamic, ProtoMember(40)]
		public bool IsPlayerDidCall3bet;

		[Dynamic, ProtoMember(41)]
		public bool IsPlayerDidCallOpenRaise;

		[Dynamic, ProtoMember(42)]
		public bool IsHuOnFlop;

		[Initial, ProtoMember(43)]
		public bool IsIgnored;

		[Dynamic, ProtoMember(44)]
		public Range EffStackOnFirstActionRange;

		[Dynamic, ProtoMember(45)]
		public Range EffStackOnFirstActionAmongVpipedRange;

		/// <summary>
		/// Starts true and is stored with IsRequired so a false survives loading; neither the
		/// description nor IsDefault looks at it.
		/// </summary>
		[DescriptionIgnore, ProtoMember(47, IsRequired = true)]
		public bool IsEffStackOnFirstActionInBB;

		[DescriptionIgnore, ProtoMember(48, IsRequired = true)]
		public bool IsEffStackOnFirstActionAmongVpipedInBB;

		[Initial, ProtoMember(49)]
		public Range Opportunities;

		/// <summary>
		/// Zero means no opportunity filter: GetFiltersToImport yields nothing for it.
		/// </summary>
		[Initial, DescriptionIgnore, ProtoMember(50)]
		public int OpportuniesFilterId;

		/// <summary>
		/// Both id lists count as default while empty, because the reflection comparison for lists
		/// looks only at the count.
		/// </summary>
		[Dynamic, ProtoMember(16)]
		public List<int> FiltersToHit;

		[Dynamic, ProtoMember(25)]
		public List<int> ExcludingFilters;

		[Initial, ProtoMember(52)]
		public Range EffInitialStackAmongNextPlayersInBB;

		[Initial, ProtoMember(53)]
		public Range EffInitialStackAmongNextPlayersInM;

		/// <summary>
		/// OpportunitiesDescription names the filter only when this is true, even if
		/// OpportuniesFilterId holds a valid filter id.
		/// </summary>
		[Initial, DescriptionIgnore, ProtoMember(54)]
		public bool IsOpportunityFilterIdSetManually;

		/// <summary>
		/// Left null by the constructor. The reflection checks treat an empty list as default, but
		/// IsDefault requires null.
		/// </summary>
		[Initial, ProtoMember(55)]
		public List<Rooms> Rooms;

		#endregion

		/// <summary>
		/// Every range starts open (zero to infinity) except the two player counts, which start at
		/// 2 to 10; all positions and all four streets are on, as are the switches stored with
		/// IsRequired. Ranges are new instances, so loading merges into them without touching a
		/// shared one.
		/// </summary>
		public DisplayOptions()
		{
			InitialPlayersRange = new Range(2, 10);
			PlayersLeftRange = new Range(2, 10);
			BBRange = Range.ZeroToInf;
			InitialStacksizeInMRange = Range.ZeroToInf;
			EffInitialStacksizeInMRange = Range.ZeroToInf;
			InitialStacksizeInBBRange = Range.ZeroToInf;
			EffInitialStacksizeInBBRange = Range.ZeroToInf;
			HandsRange = Range.ZeroToInf;
			HerosInitialStacksizeInBBRange = Range.ZeroToInf;
			HerosInitialStacksizeInMRange = Range.ZeroToInf;
			Ante = Range.ZeroToInf;
			EffInitialStackVsHeroInBB = Range.ZeroToInf;
			EffInitialStackVsHeroInM = Range.ZeroToInf;
			Chipsum = Range.ZeroToInf;
			EffStackOnFirstActionRange = Range.ZeroToInf;
			EffStackOnFirstActionAmongVpipedRange = Range.ZeroToInf;
			Opportunities = Range.ZeroToInf;
			EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
			EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
			Position = PositionExtensions.AllPositions;
			HerosPosition = PositionExtensions.AllPositions;
			ShowOnPreflop = true;
			ShowOnFlop = true;
			ShowOnTurn = true;
			ShowOnRiver = true;
			IsExcludingFiltersOR = true;
			IsEffStackOnFirstActionInBB = true;
			IsEffStackOnFirstActionAmongVpipedInBB = true;
			FiltersToHit = new List<int>();
			ExcludingFilters = new List<int>();
		}

		/// <summary>
		/// Positions.None prints as NONE instead of going through ToStringRepresentation.
		/// </summary>
		public string PositionDescription => Properties.PopupHudEditor.PlayerPosition + ": " + (Position == Positions.None ? "NONE" : Position.ToStringRepresentation());

		public string HerosPositionDescription => Properties.PopupHudEditor.HerosPosition + ": " + (HerosPosition == Positions.None ? "NONE" : HerosPosition.ToStringRepresentation());

		public string IsIgnoredDescription => Properties.PopupHudEditor.DoNotShow;

		/// <summary>
		/// The filter's name is added only when the id is a valid filter id and
		/// IsOpportunityFilterIdSetManually is true.
		/// </summary>
		public string OpportunitiesDescription => Opportunities.GetDescription(Properties.Poker.Opportunities + (OpportuniesFilterId.IsValidEntityId<Filter>()
												? " " + (IsOpportunityFilterIdSetManually ? OpportuniesFilterId.GetFilter().Name : null)
												: null), 2);

		/// <summary>
		/// Starts with a line break, then a heading saying whether at least one or all of the
		/// filters must be hit, then each filter name on its own line behind the configured indent.
		/// </summary>
		public string FiltersToHitDescription => 
			"\n" + Properties.PopupHudEditor.ShowWhenPlayerHits + " " + (IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All) + " " + Properties.PopupHudEditor.OfTheFollowingFilters + "\n" + 
			FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

		public string ExcludingFiltersDescription => 
			"\n" + Properties.PopupHudEditor.DontShowWhenPlayerHits + " " + (IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All) + " " + Properties.PopupHudEditor.OfTheFollowingFilters + "\n" + 
			ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

		/// <summary>
		/// Null when there are no rooms, so GetFieldDescription returns null for this field.
		/// </summary>
		public string RoomsDescription => Rooms != null && Rooms.Count > 0 
											  ? Properties.Poker.Rooms + ": " + Rooms.AggregateToStr(x => x.ToString(), ", ").CutLastChar()
											  : null;

		/// <summary>
		/// Shared instance holding the constructor values. IsEqualsToDefault and
		/// CopyNonDefaultValuesTo compare against it, so changing its fields changes what counts as
		/// default everywhere.
		/// </summary>
		public static DisplayOptions Default = new DisplayOptions();

		/// <summary>
		/// A hand-written check rather than reflection. It ignores the two OR switches, the two
		/// InBB switches, OpportuniesFilterId and IsOpportunityFilterIdSetManually, and it needs
		/// Rooms to be null, not just empty.
		/// </summary>
		public bool IsDefault() =>
			Equals(InitialPlayersRange, Default.InitialPlayersRange)
			&& BBRange.IsZeroToInf
			&& InitialStacksizeInMRange.IsZeroToInf
			&& EffInitialStacksizeInMRange.IsZeroToInf
			&& InitialStacksizeInBBRange.IsZeroToInf
			&& EffInitialStacksizeInBBRange.IsZeroToInf
			&& HandsRange.IsZeroToInf
			&& Position == PositionExtensions.AllPositions
			&& HerosPosition == PositionExtensions.AllPositions
			&& !IsInPositionToHero
			&& !IsInPositionToHeroPreflop
			&& !IsOutOfPositionToHero
			&& !IsOutOfPositionToHeroPreflop
			&& !IsPacific
			&& !IsPlayerDid3bet
			&& !IsPlayerDidCall3bet
			&& !IsPlayerDidCallOpenRaise
			&& !IsPlayerDidOpenRaise
			&& ShowOnPreflop == Default.ShowOnPreflop
			&& ShowOnFlop == Default.ShowOnFlop
			&& ShowOnTurn == Default.ShowOnTurn
			&& ShowOnRiver == Default.ShowOnRiver
			&& !IsReg
			&& !IsFish
			&& Ante.IsZeroToInf
			&& BBRange.IsZeroToInf
			&& Chipsum.IsZeroToInf
			&& InitialStacksizeInBBRange.IsZeroToInf
			&& InitialStacksizeInMRange.IsZeroToInf
			&& EffInitialStacksizeInBBRange.IsZeroToInf
			&& EffInitialStacksizeInMRange.IsZeroToInf
			&& EffInitialStackVsHeroInBB.IsZeroToInf
			&& EffInitialStackVsHeroInM.IsZeroToInf
			&& !IsZoom
			&& Equals(PlayersLeftRange, Default.PlayersLeftRange)
			&& !IsNotPacific
			&& !HideWhenPlayerFolded
			&& FiltersToHit.Count == 0
			&& ExcludingFilters.Count == 0
			&& EffStackOnFirstActionRange.IsZeroToInf
			&& EffStackOnFirstActionAmongVpipedRange.IsZeroToInf
			&& HerosInitialStacksizeInBBRange.IsZeroToInf
			&& HerosInitialStacksizeInMRange.IsZeroToInf
			&& !IsHuOnFlop
			&& !IsIgnored
			&& EffInitialStackAmongNextPlayersInBB.IsZeroToInf
			&& EffInitialStackAmongNextPlayersInM.IsZeroToInf
			&& Rooms == null
			&& Opportunities.IsZeroToInf;

		/// <summary>
		/// Merges options into this instance and returns this. Only values that differ from Default
		/// move across, so a field that options leaves at its default keeps this instance's value.
		/// The checks below then switch off flags that cannot hold together with a flag that
		/// options turns on.
		/// </summary>
		public DisplayOptions ReplaceOptions(DisplayOptions options)
		{
			options.CopyNonDefaultValuesTo(this);

			// Example: this has IsReg true and options has only IsFish true. The copy sets IsFish
			// but leaves IsReg, which this line clears so the player is not marked both.
			if (options.IsFish)
				IsReg = false;

			if (options.IsReg)
				IsFish = false;

			if (options.IsInPositionToHero)
				IsOutOfPositionToHero = false;

			if (options.IsOutOfPositionToHero)
				IsInPositionToHero = false;

			if (options.IsPacific)
				IsNotPacific = false;

			if (options.IsNotPacific)
				IsPacific = false;

			if (options.IsInPositionToHeroPreflop)
				IsOutOfPositionToHeroPreflop = false;

			if (options.IsOutOfPositionToHeroPreflop)
				IsInPositionToHeroPreflop = false;

			// The four action flags exclude each other; whichever one options sets, the other
			// three are cleared here.
			if (options.IsPlayerDid3bet)
			{
				IsPlayerDidCall3bet = false;
				IsPlayerDidCallOpenRaise = false;
				IsPlayerDidOpenRaise = false;
			}

			if (options.IsPlayerDidCall3bet)
			{
				IsPlayerDid3bet = false;
				IsPlayerDidCallOpenRaise = false;
				IsPlayerDidOpenRaise = false;
			}

			if (options.IsPlayerDidCallOpenRaise)
			{
				IsPlayerDid3bet = false;
				IsPlayerDidCall3bet = false;
				IsPlayerDidOpenRaise = false;
			}

			if (options.IsPlayerDidOpenRaise)
			{
				IsPlayerDid3bet = false;
				IsPlayerDidCall3bet = false;
				IsPlayerDidCallOpenRaise = false;
			}

			// Leaves this instance with its own list of the incoming rooms.
			if (options.Rooms != null && options.Rooms.Count > 0)
				Rooms = options.Rooms.ToList();

			return this;
		}

		/// <summary>
		/// Any street other than the four listed gives false.
		/// </summary>
		public bool ToShowOnStreet(Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return ShowOnPreflop;
				case Streets.Flop:
					return ShowOnFlop;
				case Streets.Turn:
					return ShowOnTurn;
				case Streets.River:
					return ShowOnRiver;
			}

			return false;
		}

		/// <summary>
		/// True when any of these holds: preflop is hidden, a filter must be hit, an action flag or
		/// the heads-up flag is set, a first-action stack range is narrowed, or the players-left
		/// range is not 2 to 10.
		/// </summary>
		public bool CanMissOnStartButHitOnAction()
		{
			if (!ShowOnPreflop || FiltersToHit.Count > 0)
				return true;

			if (IsPlayerDidCallOpenRaise || IsPlayerDidOpenRaise || IsPlayerDid3bet || IsPlayerDidCall3bet || IsHuOnFlop || !EffStackOnFirstActionRange.IsZeroToInf || !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
				return true;

			return !PlayersLeftRange.IsFrom2To10;
		}

		/// <summary>
		/// False only when all streets are shown and every condition checked below is at its
		/// default. ExcludingFilters and HideWhenPlayerFolded count here, although
		/// CanHitOnHandStart ignores them.
		/// </summary>
		public bool HasDynamicOpitons()
		{
			if (ShowOnAllStreets
			    && PlayersLeftRange.IsFrom2To10
			    && EffStackOnFirstActionRange.IsZeroToInf
			    && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf
			    && FiltersToHit.Count == 0
			    && ExcludingFilters.Count == 0
			    && !IsHuOnFlop
			    && !IsHuOnFlop
			    && !IsPlayerDid3bet
			    && !IsPlayerDidCall3bet
			    && !IsPlayerDidCallOpenRaise
			    && !IsPlayerDidOpenRaise
			    && !HideWhenPlayerFolded)
				return false;

			return true;
		}

		/// <summary>
		/// True only when preflop is shown, no filter must be hit, no action flag or heads-up flag
		/// is set, and EffStackOnFirstActionAmongVpipedRange is open.
		/// </summary>
		public bool CanHitOnHandStart()
		{
			if (ShowOnPreflop && FiltersToHit.Count == 0 && !IsPlayerDid3bet && !IsPlayerDidCall3bet && !IsPlayerDidCallOpenRaise && !IsPlayerDidOpenRaise && !IsHuOnFlop)
				return EffStackOnFirstActionAmongVpipedRange.IsZeroToInf;

			return false;
		}

		public bool EqualsByReflection(DisplayOptions anotherOptions)
		{
			// Deep comparison of the instance members. Static members are skipped, so Default is
			// not compared, and the two OR switches are ignored, so options that differ only in
			// those switches count as equal.
			CompareLogic compareLogic = new CompareLogic(new ComparisonConfig
			{
				CompareStaticProperties = false,
				CompareStaticFields = false,
				MembersToIgnore = new List<string> {"IsIncludingFiltersOR", "IsExcludingFiltersOR"}
			});

			return compareLogic.Compare(this, anotherOptions).AreEqual;
		}

		/// <summary>
		/// True only when all four street switches are true.
		/// </summary>
		public bool ShowOnAllStreets => !(!ShowOnPreflop || !ShowOnFlop || !ShowOnTurn || !ShowOnRiver);

		public TextBlock GetDescriptionView()
		{
			var tb = new TextBlock();

			GetDescriptionInlines().ForEach(x =>
										    {
											    tb.Inlines.Add(x);

											    // A LineBreak from the source already ends its line,
											    // so no second break is added after it; any other
											    // inline gets one break.
											    if (x is LineBreak)
												    return;

											    tb.Inlines.Add(new LineBreak());
										    });

			// Drops the break added after the last inline, so the view does not end with an empty
			// line.
			tb.Inlines.Remove(tb.Inlines.LastInline);

			return tb;
		}

		/// <summary>
		/// Lazily yields the INITIAL section, then the DYNAMIC section. The INITIAL heading is
		/// emitted just before the first non-default initial field, so a section with no lines gets
		/// no heading.
		/// </summary>
		public IEnumerable<Inline> GetDescriptionInlines()
		{
			var cfg = ConfigFilterDescription.I;

			var displayDescriptionLines = false;

			var customDescriptions = GetCustomDescriptions().ToList();

			foreach (var str in GetInitialDescriptionStrokes(customDescriptions))
			{
				if (!displayDescriptionLines)
				{
					yield return new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(cfg.Header1);
					displayDescriptionLines = true;
				}

				yield return new Run(str).WithFontOptions(cfg.DisplayOptionsFont);
			}

			// Together with the break GetDescriptionView adds after the last initial run, this
			// leaves one blank line between the sections.
			if (displayDescriptionLines)
				yield return new LineBreak();

			// DYNAMIC is skipped when all streets are shown and no dynamic field differs from
			// Default. The dynamic strokes are enumerated again below, which repeats the
			// reflection.
			if (ShowOnAllStreets && !GetDynamicDecriptionStrokes(customDescriptions).Any())
				yield break;

			yield return new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(cfg.Header1);

			if (!ShowOnAllStreets)
				yield return new Run(GetStreetsOptionsDecstiption()).WithFontOptions(cfg.DisplayOptionsFont);

			foreach (var str in GetDynamicDecriptionStrokes(customDescriptions))
				yield return new Run(str).WithFontOptions(cfg.DisplayOptionsFont);
		}

		/// <summary>
		/// Appends each shown street followed by a comma and passes the result through CutLastChar.
		/// Example: with preflop and turn shown, the ShowOn label is followed by " Preflop, Turn,"
		/// before that call. Returns null when all streets are shown.
		/// </summary>
		public string GetStreetsOptionsDecstiption()
		{
			var str = Properties.PopupHudEditor.ShowOn;

			if (!ShowOnAllStreets)
			{
				if (ShowOnPreflop)
					str += " Preflop,";
				if (ShowOnFlop)
					str += " Flop,";
				if (ShowOnTurn)
					str += " Turn,";
				if (ShowOnRiver)
					str += " River,";

				return str.CutLastChar();
			}

			return null;
		}

		/// <summary>
		/// One line for each Initial field that differs from Default, in the order reflection
		/// returns the fields.
		/// </summary>
		public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions) =>
			GetInitialFields()
				.Where(x => !IsEqualsToDefault(x))
				.Select(x => GetFieldDescription(x, customDescriptions));

		public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions) =>
			GetDynamicFields()
				.Where(x => !IsEqualsToDefault(x))
				.Select(x => GetFieldDescription(x, customDescriptions));

		/// <summary>
		/// Lists are compared by count only. Example: FiltersToHit [3, 7] against Default's empty
		/// list gives counts 2 and 0, so the field is not default. Other values go through Equals,
		/// so a null that Default also holds is equal.
		/// </summary>
		private bool IsEqualsToDefault(FieldInfo a)
		{
			var value = a.GetValue(this);

			if (value is IList)
			{
				var defaultValue = a.GetValue(Default);

				// When Default holds null, as it does for Rooms, an empty list counts as default.
				return defaultValue == null ? value.Cast<IList>().Count == 0 : defaultValue.Cast<IList>().Count == value.Cast<IList>().Count;
			}

			return Equals(value, a.GetValue(Default));
		}

		/// <summary>
		/// Tries, in order, a property named after the field plus "Description", then
		/// AutoDescriptionHelper for Range fields, then the bool rule. Any other field type without
		/// such a property throws, so a new field of another type needs its own Description
		/// property or DescriptionIgnore.
		/// </summary>
		public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
		{
			var customDescription = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name + "Description");

			if (customDescription != null)
				return (string)customDescription.GetValue(this);

			if (fieldInfo.FieldType == typeof(Range))
				return AutoDescriptionHelper.GetRangeDescription((Range)fieldInfo.GetValue(this), fieldInfo.Name, typeof(DisplayOptions));

			// A false value gets the Not prefix. The text is a DisplayOptions property of the
			// field's name, read as static, or the field's own name when no such property exists.
			if (fieldInfo.FieldType == typeof(bool))
				return (((bool)fieldInfo.GetValue(this)) == false ? Properties.Common.Not : null) + ((string)typeof(DisplayOptions).GetProperty(fieldInfo.Name)?.GetValue(null) ?? fieldInfo.Name);

			throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
		}

		/// <summary>
		/// Fields marked Initial, minus those marked DescriptionIgnore; GetDynamicFields does the
		/// same for Dynamic.
		/// </summary>
		public IEnumerable<FieldInfo> GetInitialFields() =>
			typeof(DisplayOptions).GetFieldsWithAttribute<InitialAttribute>().Where(x => !Attribute.IsDefined(x, typeof(DescriptionIgnoreAttribute)));

		public IEnumerable<FieldInfo> GetDynamicFields() =>
			typeof(DisplayOptions).GetFieldsWithAttribute<DynamicAttribute>().Where(x => !Attribute.IsDefined(x, typeof(DescriptionIgnoreAttribute)));

		public List<PropertyInfo> GetAllProperties() =>
			typeof(DisplayOptions).GetProperties().ToList();

		/// <summary>
		/// Collects every public property ending in "Description", which GetFieldDescription
		/// matches against field names.
		/// </summary>
		public static IEnumerable<PropertyInfo> GetCustomDescriptions() =>
			typeof(DisplayOptions).GetProperties().Where(x => x.Name.EndsWith("Description"));

		/// <summary>
		/// Copies into target each stored field whose value here differs from Default's (lists as
		/// copies).
		/// </summary>
		public void CopyNonDefaultValuesTo(DisplayOptions target)
		{
			// Walks every ProtoMember field, so description-ignored switches and the opportunity
			// filter id are copied too.
			foreach (var field in typeof(DisplayOptions).GetFieldsWithAttribute<ProtoMemberAttribute>())
			{
				if (IsEqualsToDefault(field))
					continue;
				var value = field.GetValue(this);
				// Activator builds a new list of the field's type from the old one, so target does
				// not share the list with this instance.
				if (value is IList list)
					value = Activator.CreateInstance(field.FieldType, list);
				field.SetValue(target, value);
			}
		}

		/// <summary>
		/// Distinct ids from both lists, FiltersToHit first: [1, 2] and [2, 5] give 1, 2, 5.
		/// </summary>
		public IEnumerable<int> GetDisplayFiltersIds()
		{
			return FiltersToHit.Union(ExcludingFilters);
		}

		/// <summary>
		/// Yields the opportunity filter id when it is non-zero, and nothing otherwise.
		/// </summary>
		public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
		{
			if (OpportuniesFilterId != 0)
				yield return OpportuniesFilterId;
		}
	}
}
