using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A filter's hand-strength condition: cells joined by operators.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
    }

    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
    }

    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        [ProtoMember(1, IsRequired = true)]
        public HandStrengthOperators Operator;
    }
}
