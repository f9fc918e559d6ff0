using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Finds the table window of a hand; IntPtr.Zero when there is none.
    /// </summary>
    public interface IFindTable
    {
        IntPtr FindTable(Hand hand);
    }
}
