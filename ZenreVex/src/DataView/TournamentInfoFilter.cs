/*
 * Filters tournaments by buy-in, starting stack in big blinds, bounty, room, table size and total
 * players, and is stored with protobuf-net through the numbered members. Each field starts
 * unrestricting. Hits checks a tournament against every condition, HitsAllHands tells whether no
 * condition narrows the set, and Equals compares two filters field by field.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.DataView
{
    [ProtoBuf.ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        /// <summary>
        /// The ProtoMember numbers identify fields in serialized filters, so each must keep its
        /// number for stored filters to read back correctly.
        /// </summary>
        [ProtoBuf.ProtoMember(1)] public Range BuyIn = Range.ZeroToInf;
        [ProtoBuf.ProtoMember(2)] public Range InitialStacksizeInBb = Range.ZeroToInf;
        [ProtoBuf.ProtoMember(3)] public bool HasBounty = false;
        [ProtoBuf.ProtoMember(4)] public Rooms? Room = null;
        [ProtoBuf.ProtoMember(5)] public Range TableSize = Range.ZeroToInf;
        [ProtoBuf.ProtoMember(6)] public Range TotalPlayers = Range.ZeroToInf;

        public bool HitsAllHands()
        {
            if (!BuyIn.IsZeroToInf) return false;
            if (!InitialStacksizeInBb.IsZeroToInf) return false;
            if (HasBounty) return false;
            if (Room.HasValue) return false;
            // Table size is judged against 2..10 here, unlike the other ranges: a range covering
            // every table puts no limit.
            if (!TableSize.IsFrom2To10) return false;
            return TotalPlayers.IsZeroToInf;
        }

        public bool Hits(TournamentInfo info)
        {
            bool isBuyInFit;
            // A tournament with no known buy-in is judged by whether the buy-in range overlaps
            // zero to infinity rather than by a value.
            if (info.BuyIn.HasValue)
            {
                isBuyInFit = BuyIn.Contains((double)info.BuyIn.Value);
            }
            else
            {
                isBuyInFit = BuyIn.Overlaps(Range.ZeroToInf);
            }
            // HasBounty only narrows: when set it requires a bounty, and when clear it accepts
            // tournaments with or without one.
            if (!isBuyInFit || !InitialStacksizeInBb.Contains(info.InitialStacksizeInBb) || (HasBounty && !info.HasBounty))
            {
                return false;
            }
            if (Room.HasValue && info.Room != Room) // specified filtering and not equal
            {
                return false;
            }
            if (!TableSize.Contains(info.TableSize))
            {
                return false;
            }
            return TotalPlayers.Contains(info.TotalPlayers);
        }

        #region IEquatable interface

        public bool Equals(TournamentInfoFilter other)
        {
            // Room goes through the static object Equals, so two null rooms count as equal; other
            // must not be null.
            return
                BuyIn.Equals(other.BuyIn) &&
                InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) &&
                HasBounty == other.HasBounty &&
                Equals(Room, other.Room) &&
                TableSize.Equals(other.TableSize) &&
                TotalPlayers.Equals(other.TotalPlayers);
        }

        #endregion
    }
}
