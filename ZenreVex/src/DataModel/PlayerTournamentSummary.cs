using System;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's record of one tournament: rebuys, finishing place, prize, hands and dates.
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [ProtoMember(1)]
        public long TournamentId { get; set; }

        [ProtoMember(2)]
        public short RebuysCount;

        [ProtoMember(3)]
        public int Place { get; set; }

        [ProtoMember(4)]
        public float Prize { get; set; }

        [ProtoMember(5)]
        public int HandsCount { get; set; }

        [ProtoMember(6)]
        public DateTime DateStart { get; set; }

        [ProtoMember(7)]
        public DateTime DateEnd;

        /// <summary>
        /// Adds another record of the same tournament: rebuys, prize and hands are summed, a known
        /// place is kept and the dates widen.
        /// </summary>
        public void Add(PlayerTournamentSummary other)
        {
            RebuysCount += other.RebuysCount;
            Prize += other.Prize;
            HandsCount += other.HandsCount;
            if (other.Place != 0)
                Place = other.Place;
            if (other.DateStart != default(DateTime))
                DateStart = DateStart != default(DateTime) ? DateTimeHelper.Min(DateStart, other.DateStart) : other.DateStart;
            DateEnd = DateTimeHelper.Max(DateEnd, other.DateEnd);
        }

        /// <summary>
        /// The buy-in (with rake) and every rebuy; null when the tournament's buy-in is unknown.
        /// </summary>
        public double? TotalMoneyInvested(TournamentInfo tournamentInfo)
        {
            if (tournamentInfo.BuyIn == null)
                return null;

            return tournamentInfo.BuyIn.Value + RebuysCount * (tournamentInfo.RebuyAmount ?? 0);
        }
    }
}
