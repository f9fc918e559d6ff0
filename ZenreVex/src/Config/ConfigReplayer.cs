/*
 * Holds replayer timing, size and card-visibility options plus a per-room map of strings, stored
 * with protobuf and loaded once through the singleton I. The numeric fields and the flags that
 * start true are IsRequired so that saved zero or false values survive reload.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;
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

        /// <summary>
        /// Both card-visibility flags start true, so IsRequired is what keeps a saved false on
        /// reload.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public bool ShowHerosCards = true;

        [ProtoMember(5, IsRequired = true)]
        public bool ShowOpponentsCards = true;

        [ProtoMember(6)]
        public bool SynscronizeHUDWithRealGame;

        /// <summary>
        /// The replayer profile (its RootDir) chosen for each room.
        /// </summary>
        [ProtoMember(7)]
        public Dictionary<Rooms, string> ReplayersForRooms = new Dictionary<Rooms, string>();
    }
}
