/*
 * Holds poker helpers for hand data. Action stamps (letter strings such as "CR") are turned into
 * preflop or postflop row values through lookup tables that the static constructor fills; stamps
 * are first cut to three letters, and they can also be spelled out as words. Preflop ranges are
 * parsed from comma-separated hand lists into a 169-cell boolean grid, and grids can be compared.
 * Other helpers return special tournaments per room, take the later of two nullable streets, and
 * give prize shares by room, table size and place. GameType is a protobuf-serialized hand filter
 * that supports equality, subtype and hand-match checks.
 */
namespace ZenreVex.Poker
{
	#region using directives

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using global::Common;
	using ZenreVex.Common;
	using ZenreVex.DataView;
	using ZenreVex.ParseAndProcess;
	using Range = ZenreVex.Common.Range;

	#endregion

	public static class ActionRowsHelper
	{
		/// <summary>
		/// Every PostflopActionRows value except None, filled once in the static constructor.
		/// </summary>
		public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone;

		public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone;

		/// <summary>
		/// Keys are stamps of one to three letters; ToPreflopActionRow depends on its truncation so
		/// that longer stamps can match.
		/// </summary>
		private static Dictionary<string, PreflopActionRows> _actionStampsToPreflopActionRows;

		private static Dictionary<string, PostflopActionRows> _actionStampsToPostflopActionRows;

		public static PreflopActionRows ToPreflopActionRow(this string actionStamp)
		{
			if (string.IsNullOrWhiteSpace(actionStamp))
			{
				return PreflopActionRows.None;
			}

			// Only the first three actions decide the row, so "CRRC" is looked up as "CRR".
			if (actionStamp.Length > 3)
			{
				actionStamp = actionStamp.Substring(0, 3);
			}

			PreflopActionRows value;
			if (_actionStampsToPreflopActionRows.TryGetValue(actionStamp, out value))
			{
				return value;
			}

			// Reached only for stamps that start with X but aren't exactly "X", such as "XC",
			// because the preflop table has no other X-prefixed keys; all of them map to X.
			if (actionStamp.StartsWith("X"))
			{
				return PreflopActionRows.X;
			}

			// Any other unknown stamp throws, for example any stamp starting with 'B', since the
			// preflop table has no B keys.
			throw new InvalidOperationException(string.Format("Can't convert actionStamp '{0}' to PreflopActionRow", actionStamp));
		}

		/// <summary>
		/// Has no X fallback because the postflop table already covers X- and B-prefixed stamps;
		/// unlisted stamps such as "XB" throw.
		/// </summary>
		public static PostflopActionRows ToPostflopActionRow(this string actionStamp)
		{
			if (string.IsNullOrWhiteSpace(actionStamp))
			{
				return PostflopActionRows.None;
			}

			if (actionStamp.Length > 3)
			{
				actionStamp = actionStamp.Substring(0, 3);
			}

			PostflopActionRows value;
			if (_actionStampsToPostflopActionRows.TryGetValue(actionStamp, out value))
			{
				return value;
			}

			throw new InvalidOperationException(string.Format("Can't convert actionStamp '{0}' to PostflopActionRow", actionStamp));
		}

		/// <summary>
		/// Each letter becomes a word followed by a space, and CutLastChar then drops the final
		/// space, so "XB" gives "Check Bet". actionStamp must not be null because source.Length is
		/// read before anything else.
		/// </summary>
		public static string ActionStampToFullActionsString(string actionStamp)
		{
			string result = null;
			var source = actionStamp;
			var index = 0;

			while (index < source.Length)
			{
				var currentChar = source[index];
				switch (currentChar)
				{
					case 'X':
						result += "Check";
						break;
					case 'B':
						result += "Bet";
						break;
					case 'F':
						result += "Fold";
						break;
					case 'C':
						result += "Call";
						break;
					case 'R':
						result += "Raise";
						break;
				}

				// The space is added even for letters the switch doesn't know, so "XZ" builds
				// "Check  " and returns "Check ".
				result += " ";
				index++;
			}

			return result.CutLastChar();
		}

		/// <summary>
		/// The runtime runs this once, before any static member is used, so both dictionaries and
		/// lists are ready before the first conversion call.
		/// </summary>
		static ActionRowsHelper()
		{
			AvailablePostflopRowsExceptNone = EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();
			AvailablePreflopRowsExceptNone = EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();

			_actionStampsToPreflopActionRows = new Dictionary<string, PreflopActionRows>
			{
				{ "F", PreflopActionRows.F },
				{ "C", PreflopActionRows.C },
				{ "CF", PreflopActionRows.CF },
				{ "CC", PreflopActionRows.CC },
				{ "CR", PreflopActionRows.CR },
				{ "CCF", PreflopActionRows.CCF },
				{ "CCC", PreflopActionRows.CCC },
				{ "CCR", PreflopActionRows.CCR },
				{ "CRF", PreflopActionRows.CRF },
				{ "CRC", PreflopActionRows.CRC },
				{ "CRR", PreflopActionRows.CRR },
				{ "R", PreflopActionRows.R },
				{ "RF", PreflopActionRows.RF },
				{ "RC", PreflopActionRows.RC },
				{ "RR", PreflopActionRows.RR },
				{ "RCF", PreflopActionRows.RCF },
				{ "RCC", PreflopActionRows.RCC },
				{ "RCR", PreflopActionRows.RCR },
				{ "RRF", PreflopActionRows.RRF },
				{ "RRC", PreflopActionRows.RRC },
				{ "RRR", PreflopActionRows.RRR },
				{ "X", PreflopActionRows.X }
			};

			_actionStampsToPostflopActionRows = new Dictionary<string, PostflopActionRows>
			{
				{ "F", PostflopActionRows.F },
				{ "C", PostflopActionRows.C },
				{ "CF", PostflopActionRows.CF },
				{ "CC", PostflopActionRows.CC },
				{ "CR", PostflopActionRows.CR },
				{ "CCF", PostflopActionRows.CCF },
				{ "CCC", PostflopActionRows.CCC },
				{ "CCR", PostflopActionRows.CCR },
				{ "CRF", PostflopActionRows.CRF },
				{ "CRC", PostflopActionRows.CRC },
				{ "CRR", PostflopActionRows.CRR },
				{ "R", PostflopActionRows.R },
				{ "RF", PostflopActionRows.RF },
				{ "RC", PostflopActionRows.RC },
				{ "RR", PostflopActionRows.RR },
				{ "RCF", PostflopActionRows.RCF },
				{ "RCC", PostflopActionRows.RCC },
				{ "RCR", PostflopActionRows.RCR },
				{ "RRF", PostflopActionRows.RRF },
				{ "RRC", PostflopActionRows.RRC },
				{ "RRR", PostflopActionRows.RRR },
				{ "X", PostflopActionRows.X },
				{ "XF", PostflopActionRows.XF },
				{ "XC", PostflopActionRows.XC },
				{ "XR", PostflopActionRows.XR },
				{ "XCF", PostflopActionRows.XCF },
				{ "XCC", PostflopActionRows.XCC },
				{ "XCR", PostflopActionRows.XCR },
				{ "XRF", PostflopActionRows.XRF },
				{ "XRC", PostflopActionRows.XRC },
				{ "XRR", PostflopActionRows.XRR },
				{ "B", PostflopActionRows.B },
				{ "BF", PostflopActionRows.BF },
				{ "BC", PostflopActionRows.BC },
				{ "BR", PostflopActionRows.BR },
				{ "BCF", PostflopActionRows.BCF },
				{ "BCC", PostflopActionRows.BCC },
				{ "BCR", PostflopActionRows.BCR },
				{ "BRF", PostflopActionRows.BRF },
				{ "BRC", PostflopActionRows.BRC },
				{ "BRR", PostflopActionRows.BRR }
			};
	    }
    }

	public class PreflopRangeHelper
	{
		/// <summary>
		/// cellNmb must be within 0..168; there is no check other than the array's own bounds.
		/// </summary>
		public static bool IsRangeContainsCell(bool[] preflopRange, int cellNmb)
		{
			return preflopRange[cellNmb];
		}
		
		/// <summary>
		/// Splits on commas, skips blank entries and marks each hand's cell; repeated hands set the
		/// same cell again. For example, "AKs,,QQ" marks two cells. Entries are passed to
		/// GetCellNmbFromAJs without trimming.
		/// </summary>
		public static bool[] ParsePreflopRange(string rangeString)
		{
			bool[] preflopRange = new bool[169];

			var hands = rangeString.Split(',');
			for (int j = 0; j < hands.Length; j++)
			{
				var handStr = hands[j];
				if (String.IsNullOrWhiteSpace(handStr))
				{
					continue;
				}

				int cellNumber = PreflopDiagramHelper.GetCellNmbFromAJs(handStr);
				preflopRange[cellNumber] = true;
			}

			return preflopRange;
		}

		/// <summary>
		/// Two nulls count as equal and a single null as unequal. Only the first 169 cells are
		/// compared, so a shorter array throws IndexOutOfRangeException.
		/// </summary>
		public static bool AreRangesEqual(bool[] preflopRange1, bool[] preflopRange2)
		{
			if (preflopRange1 == null)
			{
				return preflopRange2 == null;
			}

			if (preflopRange2 == null)
			{
				return false;
			}

			for (int i = 0; i < 169; i++)
			{
				if (preflopRange1[i] != preflopRange2[i])
				{
					return false;
				}
			}

			return true;
		}
	}

	public class SpecialTournamentsHelper
	{
		/// <summary>
		/// Shared static table of special tournaments, keyed by room.
		/// </summary>
		public static Dictionary<Rooms, List<SpecialTournamentInfo>> SpecialTrnies = new Dictionary<Rooms, List<SpecialTournamentInfo>>
		{
			{
				Rooms.PokerStars, new List<SpecialTournamentInfo>
				{
					new SpecialTournamentInfo("Sunday Million", 200.0, 15.0, Currencies.Dollar),
					new SpecialTournamentInfo("The Big", 20.0, 2.0, Currencies.Dollar)
				}
			}
		};

		public static List<SpecialTournamentInfo> GetSpecialTournaments(Rooms room)
		{
			return SpecialTrnies.GetValue(room);
		}
	}

	public class StreetsHelper
	{
		/// <summary>
		/// A null street counts as -1, so any non-null street wins: (null, Flop) gives Flop. Both
		/// null gives null.
		/// </summary>
		public static Streets? MaxStreet(Streets? street1, Streets? street2)
		{
			int maxStreet = Math.Max(((int?)street1) ?? -1, ((int?)street2) ?? -1);
			if (maxStreet == -1)
			{
				return null;
			}

			return (Streets?)maxStreet;
		}
	}

	public class TournamentStructureProvider
	{
		/// <summary>
		/// The share of the prize pool for one finishing place at one table size.
		/// </summary>
		private class Award
		{
			public int TableSize;
			public int Place;
            public double Percent;
        }

        /// <summary>
        /// For each room and table size, the Percent values add up to 1; for example, 0.35 + 0.65
        /// for six-handed.
        /// </summary>
        private static Dictionary<Rooms, List<Award>> _roomToAwardStructure = new Dictionary<Rooms, List<Award>>
        {
            {
                Rooms.PokerStars,
                new List<Award>
                {
                    new Award { TableSize = 3, Place = 1, Percent = 1 },
                    new Award { TableSize = 6, Place = 2, Percent = 0.35 },
                    new Award { TableSize = 6, Place = 1, Percent = 0.65 },
                    new Award { TableSize = 9, Place = 3, Percent = 0.50 },
                    new Award { TableSize = 9, Place = 2, Percent = 0.30 },
                    new Award { TableSize = 9, Place = 1, Percent = 0.20 },
                }
            },
            {
                Rooms.PartyPoker,
                new List<Award>
                {
                    new Award { TableSize = 3, Place = 1, Percent = 1 },
                    new Award { TableSize = 6, Place = 2, Percent = 0.40 },
                    new Award { TableSize = 6, Place = 1, Percent = 0.60 },
                    new Award { TableSize = 10, Place = 3, Percent = 0.50 },
                    new Award { TableSize = 10, Place = 2, Percent = 0.30 },
                    new Award { TableSize = 10, Place = 1, Percent = 0.20 },
                }
            },
            {
                Rooms.Pacific,
                new List<Award>
                {
                    new Award { TableSize = 3, Place = 1, Percent = 1 },
                    new Award { TableSize = 9, Place = 3, Percent = 0.50 },
                    new Award { TableSize = 9, Place = 2, Percent = 0.30 },
                    new Award { TableSize = 9, Place = 1, Percent = 0.20 },
                    new Award { TableSize = 10, Place = 3, Percent = 0.50 },
                    new Award { TableSize = 10, Place = 2, Percent = 0.30 },
                    new Award { TableSize = 10, Place = 1, Percent = 0.20 },
                }
            },
            {
                Rooms.IPoker,
                new List<Award>
                {
                    new Award { TableSize = 3, Place = 1, Percent = 1 },
                    new Award { TableSize = 6, Place = 2, Percent = 0.30 },
                    new Award { TableSize = 6, Place = 1, Percent = 0.70 },
                    new Award { TableSize = 9, Place = 3, Percent = 0.50 },
                    new Award { TableSize = 9, Place = 2, Percent = 0.30 },
                    new Award { TableSize = 9, Place = 1, Percent = 0.20 },
                }
            }
        };

		/// <summary>
		/// Checks run in order: heads-up first, then double-or-nothing, then the room table. A
		/// room, table size or place that isn't listed yields 0.
		/// </summary>
		public static double GetPrizePercentage(Rooms room, HandTournamentInfo info, int place)
		{
			if (info.TableSize == 2)
			{
				return place == 1 ? 1 : 0;
			}

			if (info.IsDoubleOrNothing)
			{
				// Integer division: at a 9-handed table, 9 / 2 = 4, so places 1 to 4 each get 2/9
				// and place 5 gets 0. At 10-handed, places 1 to 5 get 0.2 each.
				if(place > info.TableSize / 2)
				{
					return 0;
				}

				return 2.0 / info.TableSize;
			}

			var awards = _roomToAwardStructure.GetValue(room);
			if (awards == null)
			{
				return 0;
			}

			// Table size 3 lists only place 1, so places 2 and 3 there return 0.
			var award = awards.FirstOrDefault(x => x.TableSize == info.TableSize && x.Place == place);
			return award?.Percent ?? 0;
		}
	}

	/// <summary>
	/// The ProtoMember numbers identify the fields in serialized data, so renumbering a field stops
	/// stored data from reading back into it.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class GameType : IEquatable<GameType>
	{
		#region Members

		[ProtoBuf.ProtoMember(1, IsRequired = true)]
		public bool IsHoldem;
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public bool IsOmaha;
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public bool IsNoLimit;
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public bool IsPotLimit;
		[ProtoBuf.ProtoMember(5, IsRequired = true)]
		public bool IsLimit;
		[ProtoBuf.ProtoMember(6, IsRequired = true)]
		public bool IsCash;
		[ProtoBuf.ProtoMember(7, IsRequired = true)]
		public bool IsTourney;

		[ProtoBuf.ProtoMember(9, IsRequired = true)]
		public bool IsZoom;
		[ProtoBuf.ProtoMember(10, IsRequired = true)]
		public bool IsCap;
		[ProtoBuf.ProtoMember(11, IsRequired = true)]
		public Range PlayersInHandRange;	// based on hand.Players.Count
		[ProtoBuf.ProtoMember(12, IsRequired = true)]
		public Range BBAmountRange;			// based on hand.BBAmount
#pragma warning disable 649
		[ProtoBuf.ProtoMember(13, IsRequired = true)]
		public bool IsNoLimitOrPotLimit;
#pragma warning restore 649
		#endregion

		#region Methods

		/// <summary>
		/// Compares every member except IsNoLimitOrPotLimit. A null other throws when its fields
		/// are read.
		/// </summary>
		public bool Equals(GameType other)
		{
            if (IsCash != other.IsCash || IsTourney != other.IsTourney || !PlayersInHandRange.Equals(other.PlayersInHandRange) || IsPotLimit != other.IsPotLimit || IsHoldem != other.IsHoldem || IsOmaha != other.IsOmaha
                || IsCap != other.IsCap || IsNoLimit != other.IsNoLimit
                || IsLimit != other.IsLimit || IsZoom != other.IsZoom || !BBAmountRange.Equals(other.BBAmountRange))
            {
                return false;
            }

            return true;
		}

		/// <summary>
		/// Returns true when every restriction set on other is also set on this, meaning this
		/// filter is equal to or narrower than other. A 2-to-10 player range and a zero-to-infinity
		/// big-blind range on other count as no restriction.
		/// </summary>
		public bool IsSubtypeOf(GameType other)
		{
			if ((other.IsPotLimit && !this.IsPotLimit) ||
				(other.IsZoom && !this.IsZoom))
			{
				return false;
			}
			if (!other.PlayersInHandRange.IsFrom2To10 &&
				!other.PlayersInHandRange.Contains(this.PlayersInHandRange, 0))
			{
				return false;
			}
			if (!other.BBAmountRange.IsZeroToInf &&
				!other.BBAmountRange.Contains(this.BBAmountRange, 0))
			{
				return false;
			}
			if ((other.IsCash && !this.IsCash) || 
				(other.IsTourney && !this.IsTourney))
			{
				return false;
			}
			if ((other.IsCap && !this.IsCap) || 
				(other.IsHoldem && !this.IsHoldem))
			{
				return false;
			}
			// An other with IsNoLimitOrPotLimit accepts this when this is no-limit, pot-limit or
			// no-limit-or-pot-limit.
			if ((other.IsOmaha && !this.IsOmaha) ||
				(other.IsNoLimitOrPotLimit && !this.IsNoLimitOrPotLimit && !this.IsNoLimit && !this.IsPotLimit) ||
				(other.IsNoLimit && !this.IsNoLimit) ||
				(other.IsLimit && !this.IsLimit))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Each flag set on this filter must be matched by the hand; flags that aren't set impose
		/// nothing. The player count and BBAmount must fall inside the ranges.
		/// </summary>
		public bool Hits(Hand hand)
		{
			if (this.IsTourney && !hand.IsTourney)
			{
				return false;
			}

			if ((this.IsCash && hand.IsTourney) ||
				!this.PlayersInHandRange.Contains(hand.Players.Count, 0) ||
				(this.IsCap && !hand.IsCap))
			{
				return false;
			}

			if (this.IsZoom && !hand.IsZoom)
			{
				return false;
			}

			// IsNoLimit rejects both limit and pot-limit hands, while IsPotLimit and IsLimit
			// require the matching hand flag.
			bool bLimits = !(this.IsNoLimit && (hand.IsLimit || hand.IsPotLimit)) &&
							!(this.IsPotLimit && !hand.IsPotLimit) &&
							!(this.IsLimit && !hand.IsLimit);
			// IsHoldem only excludes Omaha hands and doesn't require the hand to be marked
			// Hold'em.
			bool bHoldem = !(this.IsHoldem && hand.IsOmaha) &&
							!(this.IsOmaha && !hand.IsOmaha);
			bool bBBRange = this.BBAmountRange.Contains(hand.BBAmount, 0);
			if (!bLimits || !bHoldem || !bBBRange)
			{
				return false;
			}

			// Runs only after every other check has passed; it then accepts pot-limit hands and
			// any hand that isn't limit.
			if (this.IsNoLimitOrPotLimit)
			{
				return hand.IsPotLimit || !hand.IsLimit;
			}

			return true;
		}
		#endregion
	}
}
