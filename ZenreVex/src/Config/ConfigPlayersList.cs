/*
 * Keeps the players list's last state, a cash-or-tournament choice, an expanded flag and one
 * filter object per kind, as a protobuf-serialized object loaded once through I.
 */
using Common;
using ProtoBuf;
using ZenreVex.Database;

namespace ZenreVex.Config
{
    /// <summary>
    /// The players list's last choices.
    /// </summary>
    [ProtoContract]
    public class ConfigPlayersList : SingleFileObject<ConfigPlayersList>
    {
        public static ConfigPlayersList I { get { return _i ?? (_i = new ConfigPlayersList().Load()); } }
        private static ConfigPlayersList _i;

        /// <summary>
        /// Has no initializer, so it stays null until a value is set.
        /// </summary>
        [ProtoMember(1)]
        public bool? IsCashSelected;

        [ProtoMember(2, IsRequired = true)]
        public bool IsExpanded = true;

        [ProtoMember(3)]
        public PlayersCashFilter PlayersCashFilter = new PlayersCashFilter();

        [ProtoMember(4)]
        public PlayersTournametnsFilter PlayersTournamentsFilter = new PlayersTournametnsFilter();
    }
}
