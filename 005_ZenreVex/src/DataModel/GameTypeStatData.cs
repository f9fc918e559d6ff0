using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The statistics of a game type, by filter. Only the contract here: the statistics part fills
    /// in its members.
    /// </summary>
    [ProtoContract]
    public class GameTypeStatData
    {
    }
}
