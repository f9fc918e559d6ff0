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
    }
}
