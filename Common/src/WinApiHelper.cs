/*
 * Calls user32 through P/Invoke to find top-level windows, read their titles, class names and
 * client areas, and move them. FindTable hands each window from EnumWindows to IsTable and stops
 * at the first one it accepts. FindTablePacific runs that search first and, when nothing matches,
 * checks the child windows of each top-level window. It then returns the parent of the matching
 * child. GetWindowsByProcess gathers the ids of processes with a given name and keeps the visible
 * windows those processes own. The public wrappers check for a zero handle before they call the
 * native functions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Common
{
    /// <summary>
    /// The program's Windows API helper: finds top-level windows by class and title, reads their titles and client
    /// areas, and moves them (P/Invoke into user32).
    /// </summary>
    public static class WinApiHelper
    {
        /// <summary>
        /// Callback shape for EnumWindows and EnumChildWindows; returning false from it ends the
        /// enumeration.
        /// </summary>
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X, Y;
        }

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// Imported under another name so the public IsWindow wrapper below can keep the plain
        /// name.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool IsWindowNative(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        private static extern bool MoveWindowNative(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// Writes the owning process id to the out parameter; the returned thread id is not used
        /// here.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// The first visible top-level window whose title passes the check and whose class is the given one (any class
        /// when null); IntPtr.Zero when none.
        /// </summary>
        public static IntPtr FindTable(Func<string, bool> titleCheck, string className)
        {
            IntPtr found = IntPtr.Zero;
            // The lambda writes the match into the captured local and returns false to stop
            // EnumWindows at the first window IsTable accepts.
            EnumWindows((hWnd, lParam) =>
            {
                if (IsTable(hWnd, titleCheck, className))
                {
                    found = hWnd;
                    return false;
                }
                return true;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// As FindTable, but the Pacific client draws its tables in child windows of its main windows, so the children of
        /// every top-level window are searched as well.
        /// </summary>
        public static IntPtr FindTablePacific(Func<string, bool> titleCheck, string className)
        {
            // A top-level match is returned directly; children are searched only when none is
            // found.
            IntPtr found = FindTable(titleCheck, className);
            if (found != IntPtr.Zero)
                return found;

            EnumWindows((top, lParam) =>
            {
                EnumChildWindows(top, (hWnd, l) =>
                {
                    if (IsTable(hWnd, titleCheck, className))
                    {
                        // Records the top-level parent rather than the matching child, so the
                        // caller receives the main window.
                        found = top;
                        return false;
                    }
                    return true;
                }, IntPtr.Zero);
                // Returning false once found is set ends the outer enumeration as well.
                return found == IntPtr.Zero;
            }, IntPtr.Zero);
            return found;
        }

        private static bool IsTable(IntPtr hWnd, Func<string, bool> titleCheck, string className)
        {
            if (!IsWindowVisible(hWnd))
                return false;
            // A null className skips the class test; otherwise the class must match exactly,
            // compared case-sensitively, before the title check runs.
            if (className != null && GetClassName(hWnd) != className)
                return false;
            return titleCheck(GetWindowTitle(hWnd));
        }

        /// <summary>
        /// The visible top-level windows of the processes with this name.
        /// </summary>
        public static List<IntPtr> GetWindowsByProcess(string processName)
        {
            // A set of process ids lets each enumerated window be checked with one lookup.
            var ids = new HashSet<uint>();
            foreach (var process in Process.GetProcessesByName(processName))
                ids.Add((uint)process.Id);

            var result = new List<IntPtr>();
            // Returns early so windows are not enumerated when no process has the name.
            if (ids.Count == 0)
                return result;

            EnumWindows((hWnd, lParam) =>
            {
                uint processId;
                GetWindowThreadProcessId(hWnd, out processId);
                if (ids.Contains(processId) && IsWindowVisible(hWnd))
                    result.Add(hWnd);
                return true;
            }, IntPtr.Zero);
            return result;
        }

        /// <summary>
        /// The window's title; empty for no window.
        /// </summary>
        public static string GetWindowTitle(this IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
                return string.Empty;
            var length = GetWindowTextLength(hWnd);
            // One extra slot holds the terminating null, because GetWindowText copies at most
            // nMaxCount - 1 characters. A 12-character title gives a capacity of 13.
            var sb = new StringBuilder(length + 1);
            GetWindowText(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        public static string GetClassName(IntPtr hWnd)
        {
            // A class name longer than the buffer is cut at its size.
            var sb = new StringBuilder(256);
            GetClassName(hWnd, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// The window's client area in screen coordinates; null when the window does not exist.
        /// </summary>
        public static Rect? GetClientArea(IntPtr hWnd)
        {
            // A zero or destroyed handle gives null rather than a rectangle.
            if (hWnd == IntPtr.Zero || !IsWindowNative(hWnd))
                return null;

            RECT rect;
            if (!GetClientRect(hWnd, out rect))
                return null;

            // GetClientRect gives only the client size, with Left and Top at 0, so the client
            // origin is converted to screen coordinates separately. A client rect of 0,0,800,600
            // whose origin maps to (100,50) gives Rect(100, 50, 800, 600).
            var origin = new POINT();
            if (!ClientToScreen(hWnd, ref origin))
                return null;

            return new Rect(origin.X, origin.Y, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        public static bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint)
        {
            return MoveWindowNative(hWnd, x, y, width, height, repaint);
        }

        public static bool IsWindow(IntPtr hWnd)
        {
            // The zero check comes first, so the native call is skipped for an empty handle.
            return hWnd != IntPtr.Zero && IsWindowNative(hWnd);
        }
    }
}
