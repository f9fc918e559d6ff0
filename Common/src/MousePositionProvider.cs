using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out NativePoint point);

        /// <summary>
        /// The cursor in screen pixels, read from Windows rather than from a mouse event.
        /// </summary>
        public static Point GetMousePositionOnScreen()
        {
            NativePoint point;
            GetCursorPos(out point);
            return new Point(point.X, point.Y);
        }
    }
}
