using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The sessions report's last choices.
    /// </summary>
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        public static ConfigSessions I { get { return _i ?? (_i = new ConfigSessions().Load()); } }
        private static ConfigSessions _i;

        [ProtoMember(1)]
        public bool IsTourniesSessionsSelected;

        [ProtoMember(2)]
        public int LastSelectedAliasId;

        /// <summary>The player chosen last; null when an alias was chosen.</summary>
        [ProtoMember(3)]
        public ZenreVex.Poker.NicknameRoom? LastSelectedPlayer;

        [ProtoMember(4)]
        public ZenreVex.DataView.ReportDateRange DateRange;
    }
}
