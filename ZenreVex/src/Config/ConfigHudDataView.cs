/*
 * Holds the HUD's opportunity and auto-vs-hero display options as a protobuf-serialized object
 * loaded once through the singleton I.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Stat display settings of the HUD.
    /// </summary>
    [ProtoContract]
    public class ConfigHudDataView : SingleFileObject<ConfigHudDataView>
    {
        public static ConfigHudDataView I { get { return _i ?? (_i = new ConfigHudDataView().Load()); } }
        private static ConfigHudDataView _i;

        [ProtoMember(1, IsRequired = true)]
        public bool ShowOpportunities = true;

        [ProtoMember(2)]
        public bool ShowAutoVsHero;

        /// <summary>
        /// Both thresholds are IsRequired ints, so a saved 0 is kept instead of reverting to 5 or
        /// 20.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public int MinOppsToShowAutoVsHero = 5;

        [ProtoMember(4, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero = 20;
    }
}
