/*
 * Holds six optional restrictions on a hand's action lines and tests a ReportHandData against
 * them. A restriction left null lets every hand through on that field. Hits, HitsAllHands and
 * Equals each read all six fields, so a field added to the contract has to be added to all three,
 * and to the copying in ReportHandDataActionFilterViewModel, or it would be saved but never tested
 * or compared.
 */
using System;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's action lines in the hand (preflop, flop, turn, river), what he faced preflop
    /// and how many players saw the flop; null puts no restriction. Saved with protobuf.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        /// <summary>
        /// Protobuf member numbers identify the saved fields, so changing or reusing one breaks
        /// reading filters saved earlier.
        /// </summary>
        [ProtoMember(1)] public PreflopActionRows? PreflopActionRow;
        [ProtoMember(2)] public PostflopActionRows? FlopActionRow;
        [ProtoMember(3)] public PostflopActionRows? TurnActionRow;
        [ProtoMember(4)] public PostflopActionRows? RiverActionRow;
        [ProtoMember(5)] public PreflopActionFacing? PreflopActionFacing;
        [ProtoMember(6)] public PlayersCountOnFlop? PlayersCountOnFlop;

        /// <summary>
        /// Every restriction that is set must match exactly, and the first mismatch rejects the
        /// hand. A hand passes only when each non-null field equals its value. Example: with only
        /// FlopActionRow set, any preflop, turn or river line passes and only the flop line is
        /// compared.
        /// </summary>
        public bool Hits(ReportHandData data)
        {
            if (PreflopActionRow.HasValue && data.PreflopActionRow != PreflopActionRow.Value) return false;
            if (FlopActionRow.HasValue && data.FlopActionRow != FlopActionRow.Value) return false;
            if (TurnActionRow.HasValue && data.TurnActionRow != TurnActionRow.Value) return false;
            if (RiverActionRow.HasValue && data.RiverActionRow != RiverActionRow.Value) return false;
            if (PreflopActionFacing.HasValue && data.PreflopActionFacing != PreflopActionFacing.Value) return false;
            if (PlayersCountOnFlop.HasValue && data.PlayersCountOnFlop != PlayersCountOnFlop.Value) return false;
            return true;
        }

        /// <summary>
        /// True only when all six are null, which is exactly when Hits accepts every hand;
        /// ReportFilter.HitsAllHands combines it with the other parts of the filter.
        /// </summary>
        public bool HitsAllHands()
        {
            return !PreflopActionRow.HasValue && !FlopActionRow.HasValue && !TurnActionRow.HasValue &&
                   !RiverActionRow.HasValue && !PreflopActionFacing.HasValue && !PlayersCountOnFlop.HasValue;
        }

        /// <summary>
        /// Uses lifted comparison of nullables: null equals only null, so a set field never equals
        /// an unset one, and two set fields are equal only when their values are.
        /// </summary>
        public bool Equals(ReportHandDataActionFilter other)
        {
            return PreflopActionRow == other.PreflopActionRow && FlopActionRow == other.FlopActionRow &&
                   TurnActionRow == other.TurnActionRow && RiverActionRow == other.RiverActionRow &&
                   PreflopActionFacing == other.PreflopActionFacing && PlayersCountOnFlop == other.PlayersCountOnFlop;
        }
    }
}
