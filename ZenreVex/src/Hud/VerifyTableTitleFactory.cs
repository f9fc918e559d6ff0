using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells whether a window title is that of a room's table (and not of its lobby or another window).
    /// </summary>
    public static class VerifyTableTitleFactory
    {
        public static Func<string, bool> GetVerifyTableTitle(Rooms room)
        {
            switch (room)
            {
                case Rooms.FullTiltPoker:
                    return x => !string.IsNullOrWhiteSpace(x) && x.Contains(" - ") && !x.Contains("Lobby");
                case Rooms.IPoker:
                    return x => !string.IsNullOrWhiteSpace(x) && x.Contains("|");
                default:
                    return x => !string.IsNullOrWhiteSpace(x) && !x.Contains("Lobby");
            }
        }
    }
}
