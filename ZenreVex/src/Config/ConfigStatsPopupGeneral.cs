using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat popups open.
    /// </summary>
    [ProtoContract]
    public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
    {
        public static ConfigStatsPopupGeneral I { get { return _i ?? (_i = new ConfigStatsPopupGeneral().Load()); } }
        private static ConfigStatsPopupGeneral _i;

        [ProtoMember(1)]
        public bool OpenAssignedPopupOnMouseClick;

        [ProtoMember(2)]
        public bool HideDefaultPopupIfAssigned;

        /// <summary>
        /// How long the mouse rests on a cell before its popup opens, in milliseconds: longer on
        /// a HUD, so that passing over the table opens nothing.
        /// </summary>
        public static int HoverDelay(bool isHud)
        {
            return isHud ? 300 : 150;
        }
    }
}
