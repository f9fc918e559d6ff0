using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Per-room settings: the hero's nickname and a custom time shift of the room's hand-history
    /// times.
    /// </summary>
    [ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>
    {
        public static ConfigRooms I { [MethodImpl(MethodImplOptions.NoInlining)] get { return _i ?? (_i = new ConfigRooms().Load()); } }
        private static ConfigRooms _i;

        [ProtoMember(1)]
        public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

        [ProtoMember(2)]
        public Dictionary<Rooms, int> CustomTimeShiftHours = new Dictionary<Rooms, int>();

        /// <summary>
        /// The hero's nickname set for the room, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHeroname(Rooms room)
        {
            return Heronames.GetValue(room);
        }

        public void SetHeroname(Rooms room, string heroname)
        {
            Heronames[room] = heroname;
        }

        /// <summary>
        /// The hours to add to the room's hand-history times, or null to use the default shift.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? GetCustomTimeShiftHours(Rooms room)
        {
            int hours;
            return CustomTimeShiftHours.TryGetValue(room, out hours) ? hours : null;
        }
    }
}
