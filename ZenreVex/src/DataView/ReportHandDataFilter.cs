/*
 * Filters report hands by many optional conditions and is stored with protobuf-net. Each field
 * starts at a value that restricts nothing: a zero-to-infinity range, a false flag, a null value
 * or Positions.None. Hits checks the fields in turn and rejects a hand at the first condition it
 * fails; HitsAllHands tells whether every field still restricts nothing, and Equals compares two
 * filters field by field. A true flag only narrows: IsZoom set keeps zoom hands, while IsZoom
 * cleared keeps both kinds.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The ProtoMember numbers identify each field in serialized filters, so stored filters read
    /// back correctly only while every field keeps its number.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        /// <summary>
        /// Null accepts hands from any room; a value keeps only hands from that room.
        /// </summary>
        [ProtoMember(1)]
        public Rooms? Room = null;
        [ProtoMember(2)]
        public Range FishCount = Range.ZeroToInf;
        [ProtoMember(3)]
        public Range BbAmount = Range.ZeroToInf;
        [ProtoMember(4)]
        public bool IsZoom = false;
        [ProtoMember(5)]
        public bool IsCap = false;
        [ProtoMember(6)]
        public bool IsLimit = false;
        [ProtoMember(7)]
        public bool IsPotLimit = false;
        [ProtoMember(8)]
        public Range PlayersInHand = Range.ZeroToInf;
        [ProtoMember(9)]
        public Range TableSize = Range.ZeroToInf;
        [ProtoMember(10)]
        public Range InitialStacksize = Range.ZeroToInf;
        /// <summary>
        /// Null accepts hands whether or not they went to showdown; true or false requires that
        /// outcome.
        /// </summary>
        [ProtoMember(11)]
        public bool? WentToShowdown = null;
        /// <summary>
        /// Seat distance from the player to a fish, checked by IsDistanceFit; null skips the check.
        /// </summary>
        [ProtoMember(12)]
        public int? DistanceToFish = null;
        [ProtoMember(13)]
        public Range MaxFishVpip = Range.ZeroToInf;
        [ProtoMember(14)] public bool IsNoLimit = false;
        [ProtoMember(15)] public bool IsHoldem = false;
        [ProtoMember(16)] public bool IsOmaha = false;
        [ProtoMember(17)]
        public Range CurrentSessionLengthMinutes = Range.ZeroToInf;
        /// <summary>
        /// Indexed by a hand's HoleCardsCellNmb; null skips the preflop check.
        /// </summary>
        [ProtoMember(18)]
        public bool[] PreflopRange = null;
        [ProtoMember(19)]
        public bool WonHand = false;
        [ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue = false;
        [ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter = new ReportHandDataActionFilter();

        [ProtoMember(22)]
        public Positions PlayerPositions = Positions.None;

        [ProtoMember(23)]
        public Positions PositionsOfFirstRaiser = Positions.None;
        [ProtoMember(24)]
        public bool IsInPositionFlop = false;
        [ProtoMember(25)]
        public bool IsOutOfPositionFlop = false;


        /// <summary>
        /// A filter with every field at its unrestricting default.
        /// </summary>
        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        /// <summary>
        /// Runs the checks in order and returns false at the first one the hand fails; the preflop
        /// range, when set, is checked last and decides the result.
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            if (Room.HasValue && data.Room != Room.Value) return false; // specified filtering and not equal
            if (!FishCount.Contains(data.FishCount)) return false;
            if (!BbAmount.Contains(data.BbAmountInDollarsOrChips)) return false;
            if (IsZoom && !data.IsZoom) return false;

            if (IsCap)
                if (!data.IsCap) return false;

            if (IsLimit && !data.IsLimit)
                return false;

            if (IsPotLimit)
                if (!data.IsPotLimit) return false;

            // DataDescriptionDialog filter: if max fish range contains 0..100 (everything), so don't check max vpip
            if (!(MaxFishVpip.Contains(0) && MaxFishVpip.Contains(100)) && (data.FishCount <= 0 || !MaxFishVpip.Contains(data.MaxFishVpip)))
                return false;

            // IsDistanceFit reads DistanceToFish.Value, so it is only called once the value is
            // known to exist; the hand's initial player count serves as the table size.
            if (DistanceToFish.HasValue && !IsDistanceFit(data.Position, data.FishPositions, data.InitialPlayersCount)) return false;

            if (!PlayersInHand.Contains(data.InitialPlayersCount) || !TableSize.Contains(data.TableSize)) return false;
            // Stack in big blinds: the double cast keeps the fraction, so a 150 stack with a 100
            // big blind gives 1.5 rather than 1.
            if (!InitialStacksize.Contains((double)data.InitialStackSize / data.BBAmount)) return false;

            if (WentToShowdown.HasValue)
            {
                if (data.WentToSd != WentToShowdown) return false;
            }

            if (WonHand && !data.WonHand) return false;

            if (!ActionFilter.Hits(data)) return false;
            // The hand's position must intersect the selected positions; None selects nothing and
            // skips the check.
            if (PlayerPositions != Positions.None)
            {
                if (!PlayerPositions.Intersect(data.Position))
                {
                    return false;
                }
            }

            if (PositionsOfFirstRaiser != Positions.None)
            {
                // A hand with no first raiser fails whenever first-raiser positions are selected.
                if (data.PositionOfFirstRaiser == null)
                {
                    return false;
                }
                if (!PositionsOfFirstRaiser.Intersect(data.PositionOfFirstRaiser.Value))
                {
                    return false;
                }
            }

            if (IsInPositionFlop)
            {
                if (!data.IsInPositionFlop)
                {
                    return false;
                }
            }
            if (IsOutOfPositionFlop)
            {
                if (!data.IsOutOfPositionFlop)
                {
                    return false;
                }
            }
            // IsNoLimit rejects limit and pot-limit hands, IsHoldem rejects Omaha hands, and
            // IsOmaha requires an Omaha hand.
            if (IsNoLimit && (data.IsLimit || data.IsPotLimit)) return false;
            if (IsHoldem && data.IsOmaha) return false;
            if (IsOmaha)
            {
                if (!data.IsOmaha)
                {
                    return false;
                }
            }

            if (PreflopRange != null)
                return PreflopRange[data.HoleCardsCellNmb];

            return true;
        }

        /// <summary>
        /// Returns true only when each field still holds its unrestricting value; ranges are
        /// compared with those of a freshly built default filter.
        /// </summary>
        public bool HitsAllHands()
        {
            var defaultFilter = new ReportHandDataFilter();

            if (Room.HasValue) return false;

            // A range is unrestricted only when it equals the default, so a narrowed range
            // restricts.
            if (!FishCount.Equals(defaultFilter.FishCount)) return false;
            if (!BbAmount.Equals(defaultFilter.BbAmount)) return false;
            if (!PlayersInHand.Equals(defaultFilter.PlayersInHand)) return false;
            if (!TableSize.Equals(defaultFilter.TableSize)) return false;
            if (!InitialStacksize.Equals(defaultFilter.InitialStacksize)) return false;
            if (DistanceToFish.HasValue) return false;
            if (!MaxFishVpip.Equals(defaultFilter.MaxFishVpip)) return false;
            if (WentToShowdown.HasValue) return false;
            if (IsCap) return false;
            if (IsLimit) return false;
            if (IsZoom) return false;
            if (IsPotLimit) return false;
            if (IsNoLimit) return false;
            if (IsHoldem) return false;
            if (IsOmaha) return false;
            if (WonHand) return false;
            if (!CurrentSessionLengthMinutes.Equals(defaultFilter.CurrentSessionLengthMinutes)) return false;
            if (!ActionFilter.HitsAllHands()) return false;
            if (PositionsOfFirstRaiser != Positions.None) return false;
            if (PlayerPositions != Positions.None) return false;
            if (IsInPositionFlop) return false;
            if (IsOutOfPositionFlop) return false;
            if (PreflopRange != null)
            {
                // A preflop range with no cell selected counts as unrestricting here, as does a
                // null one.
                return !PreflopRange.Any(x => x);
            }
            return true;
        }

        /// <summary>
        /// GetPositionShifted moves the player's position by DistanceToFish for a table of
        /// tableSize players, and the hand fits when that position is among the fish positions; a
        /// hand with no fish never fits.
        /// </summary>
        private bool IsDistanceFit(Positions player, Positions fish, int tableSize)
        {
            if (fish == Positions.None) return false;
            if ((fish & player.GetPositionShifted(DistanceToFish.Value, tableSize)) == 0)
            {
                return false;
            }
            return true;
        }

        #region IEquatable
        /// <summary>
        /// Compares every field, including the action filter and the preflop range; other must not
        /// be null, since its fields are read without a check.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
        {
            if (Room != other.Room) return false;
            if (!FishCount.Equals(other.FishCount)) return false;
            if (!BbAmount.Equals(other.BbAmount)) return false;
            if (IsZoom != other.IsZoom) return false;
            if (IsCap != other.IsCap) return false;
            if (IsLimit != other.IsLimit) return false;
            if (IsPotLimit != other.IsPotLimit) return false;
            if (!PlayersInHand.Equals(other.PlayersInHand)) return false;
            if (!TableSize.Equals(other.TableSize)) return false;
            if (!InitialStacksize.Equals(other.InitialStacksize)) return false;
            if (WentToShowdown != other.WentToShowdown) return false;
            if (DistanceToFish != other.DistanceToFish) return false;
            if (!MaxFishVpip.Equals(other.MaxFishVpip)) return false;
            if (IsNoLimit != other.IsNoLimit) return false;
            if (IsHoldem != other.IsHoldem) return false;
            if (IsOmaha != other.IsOmaha) return false;
            if (WonHand != other.WonHand) return false;
            if (!CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes)) return false;
            if (!ActionFilter.Equals(other.ActionFilter))
            {
                return false;
            }
            if (IsInPositionFlop != other.IsInPositionFlop)
            {
                return false;
            }
            if (IsOutOfPositionFlop != other.IsOutOfPositionFlop)
            {
                return false;
            }
            if (PositionsOfFirstRaiser != other.PositionsOfFirstRaiser)
            {
                return false;
            }
            if (PlayerPositions != other.PlayerPositions)
            {
                return false;
            }
            return PreflopRangeHelper.AreRangesEqual(PreflopRange, other.PreflopRange);
        }
        #endregion
    }
}
