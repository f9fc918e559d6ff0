using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers a user can pick for players; one flagged IsReg is the default for
    /// regulars, the first other one the default for fish.
    /// </summary>
    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>
    {
        public static ConfigColorMarkers I { get { return _i ?? (_i = new ConfigColorMarkers().Default().Load()); } }
        private static ConfigColorMarkers _i;

        [ProtoMember(1, OverwriteList = true)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

        /// <summary>
        /// Fills in the markers a new installation starts with; their ids are fixed, so markers
        /// set on players keep pointing at them.
        /// </summary>
        public ConfigColorMarkers Default()
        {
            ColorMarkers = new List<ColorMarker>
            {
                new ColorMarker { Id = new Guid("3f1c2a4e-0d5b-4c1e-9a77-1b2c3d4e5f01"), Color = "#FF1E90FF", Name = "Reg", IsReg = true },
                new ColorMarker { Id = new Guid("3f1c2a4e-0d5b-4c1e-9a77-1b2c3d4e5f02"), Color = "#FF32CD32", Name = "Fish" },
                new ColorMarker { Id = new Guid("3f1c2a4e-0d5b-4c1e-9a77-1b2c3d4e5f03"), Color = "#FFFF0000", Name = "Red" },
                new ColorMarker { Id = new Guid("3f1c2a4e-0d5b-4c1e-9a77-1b2c3d4e5f04"), Color = "#FFFFD700", Name = "Yellow" },
            };
            return this;
        }
    }
}
