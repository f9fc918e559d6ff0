using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A game type the program keeps statistics and HUD profiles for, known by its Id.
    /// </summary>
    [ProtoContract]
    public class GameTypeOption : global::Common.IHasId
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public GameType GameType { get; set; }

        [ProtoMember(3)]
        public int HudProfileId { get; set; }

        [ProtoMember(4)]
        public int PopupProfileId { get; set; }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
