/*
 * Defines Prism composite events and their payloads. Two report a stat page item or the HUD menu
 * moved by a Point offset, and one announces a dynamic new hand by game number, room, side
 * software and table window.
 */
using System;
using System.Windows;
using ZenreVex.DataView;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Hud
{
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {
    }

    public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
    {
    }

    public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
    {
    }

    public class StatPageItemMovedInHudEventArgs
    {
        public StatPageItemViewLogical StatPageItemViewLogical;
        public Point Delta;
    }

    public class HudMenuMovedEventArgs
    {
        public HudMenuLogical HudMenuLogical;
        public Point Delta;
    }

    public class DynamicHandData
    {
        public long GameNumber;
        public SideSoftware SideSoftware { get; set; }
        public Rooms Room;
        public IntPtr TableHwnd;
    }
}
