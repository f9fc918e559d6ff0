using Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The HUD and popup editors' panel widths, last profiles and preview hand.
    /// </summary>
    [ProtoContract]
    public class ConfigPopupHudEditor : SingleFileObject<ConfigPopupHudEditor>
    {
        public static ConfigPopupHudEditor I { get { return _i ?? (_i = new ConfigPopupHudEditor().Load()); } }
        private static ConfigPopupHudEditor _i;

        /// <summary>
        /// With IsRequired, protobuf-net writes the width even when it is 0. Without it, a 0 would
        /// be skipped on save and the initializer's 250 would come back on load.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double FiltersTreeWidth = 250;

        [ProtoMember(2, IsRequired = true)]
        public double PropertiesPanelWidth = 300;

        [ProtoMember(3)]
        public int LastSelectedHudProfileId;

        [ProtoMember(4)]
        public int LastSelectedPopupProfileId;

        [ProtoMember(5)]
        public string PreviewedHandHistory;
    }
}
