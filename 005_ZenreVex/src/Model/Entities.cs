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

    [ProtoContract]
    public class PlayerAlias : MultiEntity
    {
    }
}
