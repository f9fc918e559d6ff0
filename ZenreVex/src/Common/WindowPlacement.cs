/*
 * Copies a window's placement between the native WINDOWPLACEMENT structure and an object of plain
 * int fields that protobuf can store. GetPlacement fills the structure for a handle and flattens
 * its points and rectangle into the fields. SetPlacement rebuilds the structure from those fields
 * and hands it back to the window. Before either call, length must hold the structure's size.
 */
using System;
using System.Runtime.InteropServices;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// A window's placement (its normal bounds, its minimized and maximized positions and whether it
    /// shows maximized), read from and given to a window handle through the Windows API
    /// (GetWindowPlacement/SetWindowPlacement), and kept in the settings (ConfigWindowsPositions).
    /// </summary>
    [ProtoContract]
    public class WindowPlacement
    {
        /// <summary>
        /// Show-command values that SetPlacement compares and substitutes.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        /// <summary>
        /// The ProtoMember numbers identify the fields in stored settings, so changing or reusing a
        /// number breaks reading placements saved earlier.
        /// </summary>
        [ProtoMember(1)]
        public int Flags;

        [ProtoMember(2)]
        public int ShowCmd;

        [ProtoMember(3)]
        public int MinPositionX;

        [ProtoMember(4)]
        public int MinPositionY;

        [ProtoMember(5)]
        public int MaxPositionX;

        [ProtoMember(6)]
        public int MaxPositionY;

        /// <summary>
        /// Left, Top, Right and Bottom are the window's restored rectangle from rcNormalPosition;
        /// they are kept even while the window is maximized.
        /// </summary>
        [ProtoMember(7)]
        public int Left;

        [ProtoMember(8)]
        public int Top;

        [ProtoMember(9)]
        public int Right;

        [ProtoMember(10)]
        public int Bottom;

        /// <summary>The window's placement; null when the handle gives none.</summary>
        public static WindowPlacement GetPlacement(IntPtr hwnd)
        {
            // The API needs length set to the structure's size. Here that is 44 bytes: three ints,
            // two points of two ints and one rect of four ints, at 4 bytes each.
            var wp = new WINDOWPLACEMENT { length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)) };
            if (!GetWindowPlacement(hwnd, ref wp))
            {
                // A failed call, for example on a handle that is no longer a window, yields null
                // rather than a placement of zeros.
                return null;
            }

            return new WindowPlacement
            {
                Flags = wp.flags,
                ShowCmd = wp.showCmd,
                MinPositionX = wp.ptMinPosition.X,
                MinPositionY = wp.ptMinPosition.Y,
                MaxPositionX = wp.ptMaxPosition.X,
                MaxPositionY = wp.ptMaxPosition.Y,
                Left = wp.rcNormalPosition.Left,
                Top = wp.rcNormalPosition.Top,
                Right = wp.rcNormalPosition.Right,
                Bottom = wp.rcNormalPosition.Bottom
            };
        }

        /// <summary>
        /// Gives the window the placement; nothing for none. A window stored minimized opens in its
        /// normal bounds.
        /// </summary>
        public static void SetPlacement(IntPtr hwnd, WindowPlacement placement)
        {
            if (placement == null)
            {
                return;
            }

            // flags is written as 0 whatever was stored. showCmd 2 (minimized) becomes 1 (normal),
            // so a window saved while minimized reopens at its Left/Top/Right/Bottom bounds; other
            // show commands pass through unchanged.
            var wp = new WINDOWPLACEMENT
            {
                length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)),
                flags = 0,
                showCmd = placement.ShowCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.ShowCmd,
                ptMinPosition = new POINT { X = placement.MinPositionX, Y = placement.MinPositionY },
                ptMaxPosition = new POINT { X = placement.MaxPositionX, Y = placement.MaxPositionY },
                rcNormalPosition = new RECT { Left = placement.Left, Top = placement.Top, Right = placement.Right, Bottom = placement.Bottom }
            };
            // The returned flag is ignored; the method returns the same way whether or not the
            // window took the placement.
            SetWindowPlacement(hwnd, ref wp);
        }

        /// <summary>
        /// Sequential layout keeps these fields in the native order, because the structures are
        /// passed by reference to user32.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Field order must match the native WINDOWPLACEMENT exactly; reordering would shift every
        /// value the API reads or writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINT ptMinPosition;
            public POINT ptMaxPosition;
            public RECT rcNormalPosition;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// [In] marshals the structure to native code only; nothing is copied back after the call.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
    }
}
