using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One parsed message of a helper program: its kind, the hand and the table window it belongs to, and its text.
    /// </summary>
    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }

        long GameNumber { get; set; }

        IntPtr TableHwnd { get; set; }

        string OriginalMessage { get; set; }
    }
}
