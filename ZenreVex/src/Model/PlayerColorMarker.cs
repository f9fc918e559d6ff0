using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The colour marker a user set for a player.
    /// </summary>
    [ProtoContract]
    public class PlayerColorMarker : IHasKey<NicknameRoom>
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public ColorMarker ColorMarker;

        public NicknameRoom Key
        {
            get { return Player; }
        }
    }
}
