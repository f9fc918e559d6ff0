using System;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The table window of a hand: a live hand brings its window with it; otherwise (auto-imported hands) the window
    /// is looked up by the table name and the room's window class.
    /// </summary>
    public class FindTableDynamic : IFindTable
    {
        private readonly FindTableHelper _findTableHelper = new FindTableHelper();

        public IntPtr FindTable(Hand hand)
        {
            if (hand.TableHwnd != IntPtr.Zero && WinApiHelper.IsWindow(hand.TableHwnd))
                return hand.TableHwnd;

            if (string.IsNullOrEmpty(hand.TableName))
                return IntPtr.Zero;

            return _findTableHelper.FindTable(hand);
        }
    }
}
