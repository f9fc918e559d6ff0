using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The last hands played at a table window, newest first; null for a table never seen.
    /// </summary>
    public interface IHandsOnTableProvider
    {
        List<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
    }
}
