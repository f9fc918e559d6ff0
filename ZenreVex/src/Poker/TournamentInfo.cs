/*
 * Holds one tournament's stored settings for protobuf serialization, with most small fields packed
 * into the BitData integer through BitHelper getters and setters, so only Id, BuyIn, Rake,
 * InitialStacksize, TotalPlayers, BitData and TableIdHash are written as members. DetectIsMtt is
 * called with hands of the tournament to work out whether it is a multi-table event; a decided
 * answer is cached in the IsMtt bits, and TableIdHash keeps the first table's name hash between
 * calls.
 */
#region Usings

using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

#endregion

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class TournamentInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public float? BuyIn;

        /// <summary>
        /// Returns the buy-in widened to double, so it is null whenever BuyIn is.
        /// </summary>
        public double? RebuyAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BuyIn; }
        }

        [ProtoMember(3)]
        public float? Rake;

        [ProtoMember(4)]
        public short InitialStacksize;

        /// <summary>
        /// Floating-point division, so 1500 chips with a 20 big blind gives 75; a zero
        /// InitialBbAmount yields infinity or NaN rather than throwing.
        /// </summary>
        public double InitialStacksizeInBb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)InitialStacksize / InitialBbAmount; }
        }

        [ProtoMember(5)]
        public int TotalPlayers;

        /// <summary>
        /// Bits 28-31 store size minus 2: sizes 2 to 17.
        /// </summary>
        public int TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBits(BitData, 4, 28) + 2; }
            // The stored value is size minus two, so a 9-handed table is written as 7.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, value - 2, 4, 28); }
        }

        /// <summary>
        /// Two bits at 0-1 hold enum values 0 to 3 only.
        /// </summary>
        public TournamentSpeedTypes SpeedType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (TournamentSpeedTypes)BitHelper.GetBits(BitData, 2, 0); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (int)value, 2, 0); }
        }

        /// <summary>
        /// Bits 5-9: every room value (up to 31).
        /// </summary>
        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Rooms)BitHelper.GetBits(BitData, 5, 5); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (int)value, 5, 5); }
        }

        public bool HasBounty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 19); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 19, value); }
        }

        /// <summary>
        /// Nine bits at 10-18 hold big blinds of 0 to 511 only.
        /// </summary>
        public int InitialBbAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBits(BitData, 9, 10); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (short)value, 9, 10); }
        }

        /// <summary>
        /// Three bits at 20-22 hold enum values 0 to 7 only.
        /// </summary>
        public Currencies Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Currencies)BitHelper.GetBits(BitData, 3, 20); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (int)value, 3, 20); }
        }

        /// <summary>
        /// Two bits, 23-24, are used so that unknown can be kept apart from true and false;
        /// DetectIsMtt reads this first as its cache.
        /// </summary>
        public bool? IsMtt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetNullableBoolFromBits(BitData, 23); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetNullableBool(BitData, value, 23); }
        }

        /// <summary>
        /// This and the next two flags each take one bit, 25, 26 and 27.
        /// </summary>
        public bool IsDoubleOrNothing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 25); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 25, value); }
        }

        public bool IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 26); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 26, value); }
        }

        public bool IsLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 27); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 27, value); }
        }

        /// <summary>
        /// Layout: 0-1 speed, 5-9 room, 10-18 big blind, 19 bounty, 20-22 currency, 23-24 MTT,
        /// 25 double or nothing, 26 Omaha, 27 limit, 28-31 table size. Changing it breaks stored data.
        /// </summary>
        [ProtoMember(6)]
        public int BitData;

        /// <summary>
        /// Zero means no table seen yet; the hash is computed deterministically so it stays
        /// comparable across restarts.
        /// </summary>
        [ProtoMember(7)]
        public int TableIdHash;

        /// <summary>
        /// Each decisive branch assigns IsMtt inside the return, so later calls return at once;
        /// null leaves nothing stored, so a later hand can try again. The call also sets
        /// TableIdHash from the first hand it sees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool? DetectIsMtt(Hand hand)
        {
            if (IsMtt.HasValue)
                return IsMtt;

            if (hand.TableNumber > 1)
            {
                // only MTT can have this
                return IsMtt = true;
            }

            // The first hand stores its table name hash; a later hand whose table name hashes
            // differently, say "T1" then "T2", marks the tournament as MTT.
            int hash = StableHash(hand.TableName);
            if (TableIdHash == 0)
            {
                TableIdHash = hash;
            }
            else if (TableIdHash != hash)
            {
                // only mtt can have multiple tables in one tournament
                return IsMtt = true;
            }

            {
                // Players are checked in list order and the first decisive one wins, so a
                // PokerStars prize winner earlier in the list returns false before a later
                // player's place is looked at.
                foreach (var heroPlayer in hand.Players.Where(x => x.TournamentInfo.LeftTournament))
                {
                    // only can be MTT, big place
                    if (heroPlayer.TournamentInfo.Place > 11)
                        return IsMtt = true;

                    // since we found player who finished the tournament and has prize we can finish as SNG
                    if (heroPlayer.TournamentInfo.Prize > 0 && hand.Room == Rooms.PokerStars)
                        return IsMtt = false;
                }
            }

            // this tournament is definitely MTT, since a player left at a big place
            if (hand.Players.Any(x => x.TournamentInfo.LeftTournament && x.TournamentInfo.Place > 11))
                return IsMtt = true;

            // Falls back to the hand's special tournament description when the table and player
            // checks gave no answer.
            if (hand.TournamentInfo.SpecialTournamentInfo != null && hand.TournamentInfo.SpecialTournamentInfo.IsMtt)
                return IsMtt = true;

            // Double-or-nothing and Spin & Go hands settle the tournament as not MTT.
            if (hand.TournamentInfo.IsDoubleOrNothing)
                return IsMtt = false;

            if (hand.IsSpinNGo)
                return IsMtt = false;
            // Still unknown; IsMtt stays unset.
            return null;
        }

        /// <summary>
        /// Polynomial hash over the UTF-16 chars with overflow wrapping, unlike string.GetHashCode,
        /// which can differ between processes; "A" gives 17*31+65 = 592, "AB" gives 592*31+66 =
        /// 18418. s must not be null, as the foreach would throw.
        /// </summary>
        private static int StableHash(string s)
        {
            unchecked
            {
                int h = 17;
                foreach (char c in s)
                    h = h * 31 + c;
                return h;
            }
        }
    }
}
