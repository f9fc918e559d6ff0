using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Replayer settings.
    /// </summary>
    [ProtoContract]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        public static ConfigReplayer I { get { return _i ?? (_i = new ConfigReplayer().Load()); } }
        private static ConfigReplayer _i;

        [ProtoMember(1, IsRequired = true)]
        public int AutoPlayActionIntervalMs = 1000;

        [ProtoMember(2, IsRequired = true)]
        public double ReplayerWidth = 800;

        [ProtoMember(3)]
        public bool ShowBbsInsteadOfAmounts;

        [ProtoMember(4, IsRequired = true)]
        public bool ShowHerosCards = true;

        [ProtoMember(5, IsRequired = true)]
        public bool ShowOpponentsCards = true;

        [ProtoMember(6)]
        public bool SynscronizeHUDWithRealGame;
    }
}
