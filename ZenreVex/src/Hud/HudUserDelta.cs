/*
 * Stores a saved HUD element offset keyed by room, game type, table size, seat, element id and
 * replayer flag. protobuf-net serializes it by member number. Hits decides whether a stored offset
 * applies to a lookup key built as HudDeltaParams.
 */
using ZenreVex.Config;
using ZenreVex.Poker;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Delta is a WPF Point, whose X and Y ConfigHudDeltas registers.
    /// </summary>
    [ProtoContract]
    public class HudUserDelta
    {
        /// <summary>
        /// The protobuf member numbers identify the fields in saved data, so changing or reusing
        /// them breaks reading offsets stored earlier.
        /// </summary>
        [ProtoMember(1)]
        public Rooms Room;
        [ProtoMember(2)]
        public GameType GameType;
        [ProtoMember(3)]
        public int TableSize;
        [ProtoMember(4)]
        public int SeatNmb;
        [ProtoMember(5)]
        public Point Delta;
        [ProtoMember(6)]
        public Guid ElementGuid;
        [ProtoMember(7)]
        public bool IsReplayer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(HudDeltaParams pars)
        {
            bool first = Room == pars.Room && TableSize == pars.TableSize && GameType.Equals(pars.GameType) && SeatNmb == pars.SeatNmb && ElementGuid.Equals(pars.ElementGuid);
            // When the replayer HUD is synchronized with the real game, only non-replayer entries
            // match, so a replayer lookup reuses the live-table offsets.
            if (ConfigReplayer.I.SynscronizeHUDWithRealGame)
            {
                if (first)
                    return !IsReplayer;
                else
                    return false;
            }

            // Otherwise the stored replayer flag must equal the lookup's, keeping replayer and
            // live-table offsets apart.
            if (first)
                return IsReplayer == pars.IsReplayer;
            else
                return false;
        }
    }

    /// <summary>
    /// The lookup key compared field by field in HudUserDelta.Hits.
    /// </summary>
    public struct HudDeltaParams
    {
        public Rooms Room;
        public int TableSize;
        public GameType GameType;
        public int SeatNmb;
        public Guid ElementGuid;
        public bool IsReplayer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HudDeltaParams(Rooms room, int tableSize, GameType gameType, int seatNmb, Guid elementGuid, bool isReplayer)
        {
            Room = room;
            TableSize = tableSize;
            GameType = gameType;
            SeatNmb = seatNmb;
            ElementGuid = elementGuid;
            IsReplayer = isReplayer;
        }
    }
}
