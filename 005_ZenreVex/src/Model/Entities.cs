using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class Badge : MultiEntity
    {
    }

    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
    }

    [ProtoContract]
    public class PlayerTypeProfile : MultiEntity
    {
    }

    /// <summary>
    /// Several players (nicknames in rooms) taken as one person in reports and sessions.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, DataView.IPlayersProvider
    {
        [ProtoMember(1)]
        public System.Collections.Generic.List<Poker.NicknameRoom> Players = new System.Collections.Generic.List<Poker.NicknameRoom>();

        public System.Collections.Generic.IEnumerable<Poker.NicknameRoom> GetPlayers()
        {
            return Players;
        }
    }
}
