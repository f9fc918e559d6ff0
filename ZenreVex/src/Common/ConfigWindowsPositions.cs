using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// The stored placements of the program's windows, by window type name (WindowPositionSaver).
    /// </summary>
    [ProtoContract]
    public class ConfigWindowsPositions : SingleFileObject<ConfigWindowsPositions>
    {
        public static ConfigWindowsPositions I { get { return _i ?? (_i = new ConfigWindowsPositions().Load()); } }
        private static ConfigWindowsPositions _i;

        [ProtoMember(1)]
        public Dictionary<string, WindowPlacement> Placements = new Dictionary<string, WindowPlacement>();

        public void SetPlacement(string window, WindowPlacement placement)
        {
            if (placement != null)
            {
                Placements[window] = placement;
            }
        }

        /// <summary>The window's stored placement; null when none was stored.</summary>
        public WindowPlacement GetPlacement(string window)
        {
            WindowPlacement placement;
            return Placements.TryGetValue(window, out placement) ? placement : null;
        }
    }
}
