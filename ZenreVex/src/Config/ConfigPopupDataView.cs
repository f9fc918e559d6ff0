/*
 * Holds the popups' auto-vs-hero options with the same names and defaults as their counterparts in
 * ConfigHudDataView, stored in a separate object, so the popups and the HUD can be set
 * differently.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Stat display settings of the popups.
    /// </summary>
    [ProtoContract]
    public class ConfigPopupDataView : SingleFileObject<ConfigPopupDataView>
    {
        public static ConfigPopupDataView I { get { return _i ?? (_i = new ConfigPopupDataView().Load()); } }
        private static ConfigPopupDataView _i;

        [ProtoMember(1)]
        public bool ShowAutoVsHero;

        [ProtoMember(2, IsRequired = true)]
        public int MinOppsToShowAutoVsHero = 5;

        [ProtoMember(3, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero = 20;
    }
}
