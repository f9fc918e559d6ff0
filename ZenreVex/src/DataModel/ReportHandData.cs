/*
 * Packs one player's result in one hand into a compact protobuf record for reports. FromHand reads
 * a Hand, the chosen PlayerInHand and per-player base stats. It fills the plain fields directly
 * and fills two long bit fields, BitData and FilterData, through property setters that use
 * BitHelper to read and write fixed bit ranges. Money fields hold whole hundredths for cash hands
 * and chip counts for tournament hands, and IsTourney tells readers which applies. CompareTo
 * orders records by date, and DollarToUnits converts a stored amount into the unit a report shows.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;
using ZenreVex.Database;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// BitData and FilterData pack many small fields. Each accessor reads or writes a fixed bit
    /// range, given as count then offset, so ranges must not be moved without migrating stored
    /// data. The protobuf member numbers must also stay fixed for existing serialized records.
    /// BitData: 0 zoom, 1 cap, 2 limit, 3-12 fish positions, 13-16 position, 17-21 room, 22-25 table
    /// size, 27 went to showdown, 28 tournament, 29 pot limit, 30 Omaha, 31-34 players count, 35-37
    /// currency.
    /// </summary>
    [ProtoContract]
    public struct ReportHandData: IComparable<ReportHandData>
    {
        /// <summary>
        /// Sole sort key used by CompareTo.
        /// </summary>
        [ProtoMember(1)] public DateTime Date;
        [ProtoMember(2)] public int HandId;
        /// <summary>
        /// Holds hundredths of the money unit in cash hands and whole chips in tournament hands, as
        /// FromHand fills it. AllInEvDiff, BBAmount and InitialStackSize follow the same rule.
        /// </summary>
        [ProtoMember(3)] public int AmountWon;
        [ProtoMember(4)] public int AllInEvDiff;
        /// <summary>
        /// Holds the table name's GetHashCode value rather than the name, so it can group hands by
        /// table but cannot give the name back.
        /// </summary>
        [ProtoMember(5)] public int TableNameMask;
        [ProtoMember(6)] public int BBAmount;
        [ProtoMember(7)] public int InitialStackSize;
        /// <summary>
        /// Highest Vpip found among non-regular players, cut to a byte, so 23.8 is stored as 23. It
        /// is 0 when there are no such players or none has base stats.
        /// </summary>
        [ProtoMember(8)] public byte MaxFishVpip;
        [ProtoMember(9)] public long BitData;
        /// <summary>
        /// Set only for tournament hands; it stays 0 for cash hands.
        /// </summary>
        [ProtoMember(10)] public long TournamentId;
        /// <summary>
        /// Second packed field, laid out as 0-4 preflop action row, 5-10 flop, 11-16 turn, 17-22
        /// river, 23-38 hole-card cell, 39-40 last street, 41 all-in flag, 42-43 all-in street,
        /// 44-46 position and win flags, 47-50 preflop action facing, 51-52 players on flop, 53
        /// out-of-queue blind, 54-57 first raiser.
        /// </summary>
        [ProtoMember(11)] public long FilterData;

        #region Bit static parts
        #region Bit#1
        public bool IsZoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 0); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 0, value); }
        }
        public bool IsCap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 1); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 1, value); }
        }
        public bool IsLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 2); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 2, value); }
        }
        /// <summary>
        /// Not stored; it is derived each time from the FishPositions mask through
        /// BitHelper.GetBitsCount.
        /// </summary>
        public int FishCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBitsCount((int)FishPositions, true); }
        }
        public Positions FishPositions
        {
            // Fish seats are kept as the 10-bit Positions mask at bits 3-12.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Positions)BitHelper.GetBits(BitData, 10, 3); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (int)value, 10, 3); }
        }
        /// <summary>
        /// Only the index of the single set bit is stored, in 4 bits. A position of 8 is written as
        /// log2 8 = 3 and read back as 1 &lt;&lt; 3 = 8, so only one-bit Positions values
        /// round-trip.
        /// </summary>
        public Positions Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Positions)(1 << (int)BitHelper.GetBits(BitData, 4,13)); } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (int)Math.Log((int)value, 2), 4, 13); }
        }

        /// <summary>
        /// Five bits, so only Rooms values 0 to 31 fit.
        /// </summary>
        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Rooms)BitHelper.GetBits(BitData, 5, 17); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, (int)value, 5, 17); }
        }
        /// <summary>
        /// Stored as size minus 2 in 4 bits, so sizes 2 to 17 fit. A table of 6 is written as 4 and
        /// read back as 4 + 2 = 6.
        /// </summary>
        public int TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)BitHelper.GetBits(BitData, 4, 22) + 2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, value - 2, 4, 22); }
        }
        public int InitialPlayersCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)BitHelper.GetBits(BitData, 4, 31) + 2; }
            // Uses the same size - 2 packing as TableSize.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBits(BitData, value - 2, 4, 31); }
        }
        public bool WentToSd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 27); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 27, value); }
        }
        /// <summary>
        /// Decides how every money field is read: chips when set, hundredths of the currency
        /// otherwise, as BbAmountInDollarsOrChips below shows.
        /// </summary>
        public bool IsTourney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 28); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 28, value); }
        }
        public bool IsPotLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 29); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 29, value); }
        }
        public bool IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(BitData, 30); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { BitData = BitHelper.SetBool(BitData, 30, value); }
        }

        /// <summary>в центах или очках? определяется IsTourney</summary>
        public double BbAmountInDollarsOrChips
        {
            // For cash, a BBAmount of 50 gives 0.5; for tournaments the chip value is returned
            // unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IsTourney ? BBAmount: BBAmount/100.0; }
        }
        public double AmountWonInBb
        {
            // AmountWon and BBAmount share the same unit, so the ratio has none: 300 won at a
            // BBAmount of 50 gives 6. A BBAmount of 0 gives an infinite or NaN result from double
            // division.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AmountWon / (double)BBAmount; }
        }
        /// <summary>
        /// Определяется обратной операцией развода
        ///  val = 1 прочитанное число
        /// </summary>
        public Currencies Currency
        {
            // Three bits with an offset of 1 cover enum values 1 to 8.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Currencies)(BitHelper.GetBits(BitData, 3, 35) + 1); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Dollar is never written. It stays as the zero bit pattern, which the getter
                // reads back as (Currencies)1. Any other currency is stored as value - 1 in bits
                // 35-37.
                if (value != Currencies.Dollar)
                    BitData = BitHelper.SetBits(BitData, (int)value - 1, 3, 35);
            }
        }
        #endregion
        #region FilterData
        /// <summary>
        /// Action rows take 5 bits preflop and 6 bits on each later street, laid back to back from
        /// bit 0 of FilterData.
        /// </summary>
        public PreflopActionRows PreflopActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PreflopActionRows)BitHelper.GetBits(FilterData, 5, 0); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (int)value, 5, 0); }
        }

        public PostflopActionRows FlopActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 5); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (int)value, 6, 5); }
        }

        public PostflopActionRows TurnActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 11); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (int)value, 6, 11); }
        }

        public PostflopActionRows RiverActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 17); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (int)value, 6, 17); }
        }
        /// <summary>
        /// 16 bits at 23-38. FromHand stores 0 here when the player's pocket cards are null.
        /// </summary>
        public int HoleCardsCellNmb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)BitHelper.GetBits(FilterData, 16, 23); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, value, 16, 23); }
        }
        public Streets LastStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Two bits hold 0 for preflop or the street number minus 2, so only non-preflop
                // streets numbered 3 to 5 round-trip; a stored 1 reads back as 3.
                var val = BitHelper.GetBits(FilterData, 2, 39);
                return val == 0 ? Streets.Preflop : (Streets)val + 2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Preflop is written as 0 explicitly rather than through the minus-2 rule used for
                // the other streets.
                if (value == Streets.Preflop)
                    FilterData = BitHelper.SetBits(FilterData, 0, 2, 39);
                else
                    FilterData = BitHelper.SetBits(FilterData, (long)value - 2, 2, 39);
            }
        }
        /// <summary> AllInStreet.HasValue - игрок делал ал-ин!</summary>
        public Streets? AllInStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bit 41 records whether an all-in happened at all. Without it, the 0 in bits
                // 42-43 could not be told apart from a preflop all-in.
                if (!BitHelper.GetBoolFromBits(FilterData, 41))
                    return null;
                var val = BitHelper.GetBits(FilterData, 2, 42);
                return val == 0 ? Streets.Preflop : (Streets)val + 2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Null clears three bits starting at 41, wiping the flag and the stored street
                // together.
                if (value == null)
                    FilterData = BitHelper.SetBits(FilterData, 0, 3, 41);
                else
                {
                    FilterData = BitHelper.SetBool(FilterData, 41, true);
                    // The street uses the same coding as LastStreet: 0 for preflop, otherwise the
                    // street number minus 2.
                    FilterData = BitHelper.SetBits(FilterData, value.Value == Streets.Preflop ? 0 : (long)value.Value - 2, 2, 42);
                }
            }
        }

        public bool IsInPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 44); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 44, value); }
        }

        public bool IsOutOfPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 45); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 45, value); }
        }
        public bool WonHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 46); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 46, value); }
        }

        public PreflopActionFacing PreflopActionFacing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PreflopActionFacing)BitHelper.GetBits(FilterData, 4, 47); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (int)value, 4, 47); }
        }

        /// <summary>
        /// Two bits, so four PlayersCountOnFlop values at most.
        /// </summary>
        public PlayersCountOnFlop PlayersCountOnFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (PlayersCountOnFlop)BitHelper.GetBits(FilterData, 2, 51); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBits(FilterData, (int)value, 2, 51); }
        }
        public bool SomeonePostedBlindsOutOfQueue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(FilterData, 53); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { FilterData = BitHelper.SetBool(FilterData, 53, value); }
        }
        /// <summary> 0 -> null</summary>
        public Positions? PositionOfFirstRaiser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The stored value is the bit index plus 1, so that 0 can mean null; a stored 3
                // reads back as 1 << 2 = 4.
                int val = (int) BitHelper.GetBits(FilterData, 4, 54);
                return val == 0 ? null : (Positions?) (1 << (val - 1));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Mirrors the getter: a position of 4 is written as log2 4 + 1 = 3.
                FilterData = value == null
                    ? BitHelper.SetBits(FilterData, 0, 4, 54)
                    : BitHelper.SetBits(FilterData, (long) (Math.Log((int)value.Value, 2) + 1), 4, 54);
            }
        }
        #endregion
        #endregion 

        /// <summary>
        /// Builds a record for one player in one hand; handId comes from the caller rather than
        /// from the hand. Every setter works on a fresh zero struct, so any bit not written here
        /// stays 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportHandData FromHand(Hand hand, PlayerInHand player, int handId, PlayersBaseStatsRepository baseStatsRepository) 
        {
            var result = new ReportHandData();

            var fishVpip = 0d;
            var allFishPositions = (Positions)0;

            // Non-regular players count as fish. Their positions are ORed into one mask and their
            // highest known Vpip is kept; a player without base stats for the room adds a position
            // but no Vpip.
            foreach (PlayerInHand p in hand.Players.Where(x => !x.IsReg))
            {
                allFishPositions |= p.Position;
                var bs = baseStatsRepository.Get(p.Nickname, hand.Room);
                if(bs != null && bs.Vpip > fishVpip)
                    fishVpip = bs.Vpip;
            }

            result.FishPositions = allFishPositions;
            result.MaxFishVpip = (byte)fishVpip;
            result.Position = player.Position;
            // Cash stacks are scaled by 100 through Rounded(), so 2.5 becomes 250. Tournament
            // stacks are cast straight to int, which drops any fraction.
            result.InitialStackSize = hand.IsTourney
                ? (int) player.InitialStacksize
                : (int)(player.InitialStacksize*100).Rounded();
            result.IsZoom = hand.IsZoom;
            result.IsCap = hand.IsCap;
            result.IsLimit = hand.IsLimit;
            // Passes through a byte cast before the setter stores count minus 2 in bits 31-34.
            result.InitialPlayersCount = (byte)hand.Players.Count;
            result.PreflopActionRow = player.PreflopActionRow;
            result.FlopActionRow = player.FlopActionRow;
            result.TurnActionRow = player.TurnActionRow;
            result.RiverActionRow = player.RiverActionRow;
            result.PreflopActionFacing = player.PreflopActionFacing;
            result.HoleCardsCellNmb = player.PocketCards?.GetPreflopCellNmb() ?? 0;
            result.LastStreet = player.LastActionStreet;
            // A null AllinStreet clears the all-in flag and street bits.
            result.AllInStreet = player.AllinStreet;

            result.Date = hand.DatePlayed;
            result.HandId = handId;
            result.AmountWon = hand.IsTourney
                ? (int)player.AmountWonInHand
                : (int)(player.AmountWonInHand * 100).Rounded();
            result.AllInEvDiff = hand.IsTourney ? (int)player.AllInEvDiff : (int)(player.AllInEvDiff * 100).Rounded();
            result.WentToSd = player.WentToSd;
            result.TableNameMask = hand.TableName.GetHashCode();
            // Uses the same scaling as the stack, so BbAmountInDollarsOrChips and AmountWonInBb
            // can read it back in dollars or chips.
            result.BBAmount = hand.IsTourney ? (int)hand.BBAmount : (int)(hand.BBAmount * 100).Rounded();
            result.TableSize = (byte)hand.TableSize;
            result.Room = hand.Room;

            result.IsInPositionFlop = player.IsInPositionFlop;
            result.IsOutOfPositionFlop = player.IsOutOfPositionFlop;
            result.WonHand = player.IsWinner;
            // A null player list for the flop is treated as 0 players before it is mapped to the
            // 2-bit enum.
            result.PlayersCountOnFlop = (hand.GetPlayersOnStreet(Streets.Flop)?.Count ?? 0).ToPlayersCountOnFlop();
            result.SomeonePostedBlindsOutOfQueue = hand.SomebodyPostedBbOutOfQueue;
            result.PositionOfFirstRaiser = hand.PositionOfFirstRaiser;

            // The tournament flag and id, or else the currency, are set last on a copy. Because
            // the Currency setter skips Dollar, cash hands in dollars keep bits 35-37 at zero.
            var tmp = result;
            if (hand.IsTourney)
            {
                tmp.IsTourney = true;
                tmp.TournamentId = hand.TournamentInfo.TournamentId;
            }
            else
                tmp.Currency = hand.Currency;
            return tmp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(ReportHandData other)
        {
            // Equal dates return 1 instead of 0, so no two records ever compare as equal, not even
            // a record with itself.
            var result = Date.CompareTo(other.Date);
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (result == 0) return 1;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DollarToUnits(int amount, AmountUnits units)
        {
            // Chip and BB amounts come back unchanged, and EUR and GBP amounts are divided by the
            // configured ratio: 1000 with a ratio of 2 gives 500. Any other unit throws
            // NotImplementedException.
            return (units == AmountUnits.Chip || units == AmountUnits.BB) ? amount : units == AmountUnits.EUR ? amount / ConfigCurrencies.I.EuroToUsdRatio : units == AmountUnits.GBP ? amount / ConfigCurrencies.I.PountToUsdRatio : throw new NotImplementedException();
        }
    }
}
