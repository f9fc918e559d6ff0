/*
 * Finds the window handle of the table a hand was played on, by asking WinApiHelper for a window
 * whose string passes a Contains check against the hand's table name. Each search tries the room's
 * own class name first. Some rooms then try a second class, and when the converted-hand-history
 * HUD option is on, a search with a null class name comes last. IntPtr.Zero means nothing matched.
 */
using System;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class FindTableHelper : IFindTable
    {
        public IntPtr FindTable(Hand hand)
        {
            IntPtr tableHwnd;
            // Pacific uses its own search routine and returns from this branch, so it never
            // reaches the generic path below.
            if (hand.Room == Rooms.Pacific)
            {
                tableHwnd = WinApiHelper.FindTablePacific(x => x.Contains(hand.TableName), hand.Room.GetClassName());
                if (tableHwnd == IntPtr.Zero)
                {
                    tableHwnd = WinApiHelper.FindTablePacific(x => x.Contains(hand.TableName), "Qt5QWindowIcon");
                }

                // This search runs only after both class-specific searches have returned
                // IntPtr.Zero.
                if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && tableHwnd == IntPtr.Zero)
                {
                    tableHwnd = WinApiHelper.FindTable(x => x.Contains(hand.TableName), null);
                }

                return tableHwnd;
            }

            tableHwnd =
                WinApiHelper.FindTable(x => x.Contains(hand.TableName), hand.Room.GetClassName());
            if (tableHwnd != IntPtr.Zero)
            {
                return tableHwnd;
            }

            // Among the other rooms, only IPoker gets the second class as a fallback after the
            // class-name search fails.
            if (hand.Room == Rooms.IPoker)
            {
                tableHwnd = WinApiHelper.FindTable(x => x.Contains(hand.TableName), "Qt5QWindowIcon");
            }

            if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && tableHwnd == IntPtr.Zero)
            {
                return WinApiHelper.FindTable(x => x.Contains(hand.TableName), null);
            }

            return tableHwnd;
        }
    }
}
