/*
 * Describes a tournament format as a value key built from TournamentInfo. ToString produces a
 * readable label, and CompareTo gives a sort order. The buy-in is stored with the rake removed,
 * and the rake is kept separately. The game-type flags take precedence in the ordering, then size,
 * then amounts, then currency and room.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataModel
{
	public struct TournamentType : IComparable<TournamentType>
	{
		public Rooms Room;

		public bool IsMTT;

		public int TableSize;

		public double? BuyIn;

		public double? Rake;

		public Currencies Currency;

		public bool HasBounty;
		
		public bool IsDoubleOrNothing;

		public bool IsOmaha;

		public bool IsLimit;

		/// <summary>
		/// Only a three-handed PartyPoker tournament is treated as SpinNGo.
		/// </summary>
		public bool IsSpinNGo => Room == Rooms.PartyPoker && TableSize == 3;

		public static TournamentType FromTournamentInfo(TournamentInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			TournamentType tournamentType = new TournamentType();
		    tournamentType.Room = info.Room;
			tournamentType.IsMTT = info.IsMtt ?? false;

            // BuyIn is stored net of rake: an info BuyIn of 11 with a Rake of 1 gives 10. If
            // either value is missing, BuyIn stays null even though Rake is still copied.
            if (info.BuyIn.HasValue && info.Rake.HasValue)
		    {
		        tournamentType.BuyIn = info.BuyIn - info.Rake;
		    }

		    tournamentType.Rake = info.Rake;
		    tournamentType.Currency = info.Currency;
            tournamentType.HasBounty = info.HasBounty;
            tournamentType.IsDoubleOrNothing = info.IsDoubleOrNothing;
            tournamentType.IsLimit = info.IsLimit;
            tournamentType.IsOmaha = info.IsOmaha;
            tournamentType.TableSize = info.TableSize;

			return tournamentType;
		}

		public override string ToString()
		{
			string text = null;

		    if (BuyIn.HasValue)
		    {
		        // Money tournaments render as currency-prefixed amounts such as abbreviation, 10,
		        // plus abbreviation, 1. Points tournaments render the amount followed by the
		        // abbreviation, without rake.
		        if (Currency != Currencies.Points)
		        {
		            text = text + Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);
		            if (Rake.HasValue && Rake.Value > 0.0)
		            {
		                text = text + "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
		            }
		        }
		        else
		        {
		            text = text + BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
		        }
		    }
		    else
		    {
		        text = Properties.Poker.UnknownBuyin;
		    }

		    // The SpinNGo label replaces all the MTT/STT, variant, bounty and table-size suffixes.
		    if (IsSpinNGo)
		    {
		        text += " SpinNGo";
		    }
		    else
		    {
		        text = text + " " + (IsMTT ? "MTT" : "STT");
		        if (IsOmaha)
		        {
		            text += " Omaha";
		        }
		        if (IsLimit)
		        {
		            text += " LIM";
		        }
		        if (IsDoubleOrNothing)
		        {
		            // Double-or-nothing is labeled only on PokerStars; on other rooms, appending
		            // null adds nothing.
		            text += Room == Rooms.PokerStars ? " Fifty50" : null;
		        }
		        if (HasBounty)
		        {
		            text += " Knockout";
		        }
		        if (TableSize == 2)
		        {
		            text += " HU";
		        }
		        else
		        {
		            // Any size other than 2, including 0, is printed as the number followed by
		            // max.
		            text += string.Format(" {0}max", TableSize);
		        }
		    }

			return text;
		}

		/// <summary>
		/// Each test returns at the first differing field, so earlier fields dominate. For
		/// booleans, false sorts before true.
		/// </summary>
		public int CompareTo(TournamentType other)
		{
            if (IsOmaha != other.IsOmaha)
			{
				return IsOmaha.CompareTo(other.IsOmaha);
			}

            if (IsLimit != other.IsLimit)
			{
				return IsLimit.CompareTo(other.IsLimit);
			}

            if (IsMTT != other.IsMTT)
            {
                return IsMTT.CompareTo(other.IsMTT);
            }
            
            if (IsDoubleOrNothing != other.IsDoubleOrNothing)
            {
                return IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
            }
            
            if (IsSpinNGo != other.IsSpinNGo)
			{
				return IsSpinNGo.CompareTo(other.IsSpinNGo);
			}

            if (HasBounty != other.HasBounty)
			{
				return HasBounty.CompareTo(other.HasBounty);
			}

            if (TableSize != other.TableSize)
			{
				return TableSize.CompareTo(other.TableSize);
			}

            // A null BuyIn sorts first. When only the other BuyIn is null, the comparison against
            // a null object returns positive, so null also sorts first from that side.
            if (BuyIn != other.BuyIn)
            {
                if (BuyIn == null)
                {
                    return -1;
                }
                return BuyIn.Value.CompareTo(other.BuyIn);
            }

            if (Rake != other.Rake)
            {
                if (Rake == null)
                {
                    return -1;
                }
                return Rake.Value.CompareTo(other.Rake);
            }

            if (Currency != other.Currency)
			{
				return Currency.CompareTo(other.Currency);
			}

            if (Room != other.Room)
			{
				return Room.CompareTo(other.Room);
			}

			// Falls back to the hash code only when every compared field is equal.
			return GetHashCode().CompareTo(other.GetHashCode());
		}
	}
}
