/*
 * Shifts parsed hand times by a per-room offset in hours, cached per room behind a lock. The
 * offset is the room's configured custom value, or a default taken from the local UTC offset. The
 * cache empties whenever the room configuration singleton changes, so new settings take effect on
 * the next lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Params will shifted after parsing to UTC shifted from client timezone (only for ftps, pokerstars, ipoker)
    /// </summary>
    public class TimeShiftHelper
    {
        public static Dictionary<Rooms, int> _shiftsCache;

        static TimeShiftHelper()
        {
            _shiftsCache = new Dictionary<Rooms, int>();
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigRooms>>().Subscribe(x => ClearCache());
        }

        private static void ClearCache()
        {
            lock (_shiftsCache)
            {
                _shiftsCache.Clear();
            }
        }

        /// <summary>
        /// Shifts the time by the room's custom time shift, or by its default one if none is set.
        /// </summary>
        public static DateTime GetShifted(DateTime datePlayed, Rooms room)
        {
            int timeShift;
            lock (_shiftsCache)
            {
                if (_shiftsCache.TryGetValue(room, out timeShift))
                    return datePlayed.AddHours(timeShift);

                // The offset is computed and added inside the lock, so two concurrent first
                // lookups for one room cannot both call Add and collide.
                int? customShift = ConfigRooms.I.GetCustomTimeShiftHours(room);
                timeShift = customShift ?? GetDefaultTimeShift(room);
                _shiftsCache.Add(room, timeShift);

                return datePlayed.AddHours(timeShift);
            }
        }

        public static int GetDefaultTimeShift(Rooms room)
        {
            TimeSpan utcOffset;
            switch (room)
            {
                case Rooms.FullTiltPoker:
                case Rooms.PokerStars:
                    utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                    // Uses the current local offset rather than the one at the hand's date. For
                    // example, a +2 offset gives 2 + 4 = 6 hours.
                    return (int) utcOffset.TotalHours.Rounded(0) + 4;
                case Rooms.IPoker:
                    utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                    return (int) utcOffset.TotalHours.Rounded(0);
                default:
                    // Other rooms get no shift unless a custom one is configured.
                    return 0;
            }
        }
    }
}
