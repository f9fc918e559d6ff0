using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's hands in one game type (GameTypeOption.Id).
    /// </summary>
    [ProtoContract]
    public class GameTypeData
    {
        [ProtoMember(1)]
        public int GameTypeOptionId;

        [ProtoMember(2)]
        public int HandsCount;
    }
}
