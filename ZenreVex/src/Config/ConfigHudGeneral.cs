/*
 * Holds general HUD flags and area gaps in a protobuf-serialized object loaded once through the
 * singleton I; the true and numeric fields are IsRequired so that saved false or 0 values survive
 * reload.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// HUD settings.
    /// </summary>
    [ProtoContract]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        public static ConfigHudGeneral I { get { return _i ?? (_i = new ConfigHudGeneral().Load()); } }
        private static ConfigHudGeneral _i;

        [ProtoMember(1, IsRequired = true)]
        public bool EnableHudScaling = true;

        /// <summary>
        /// The gaps start at 100 horizontally and 50 vertically.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public double HudAreaGapX = 100;

        [ProtoMember(3, IsRequired = true)]
        public double HudAreaGapY = 50;

        [ProtoMember(4)]
        public bool HideHudIfFolded;

        [ProtoMember(5)]
        public bool IsHudLocked;

        [ProtoMember(6)]
        public bool UpdateHudOnlyOnHerosAction;

        [ProtoMember(7)]
        public bool EnableHudBasedOnConvertedHh;
    }
}
