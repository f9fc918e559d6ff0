using ProtoBuf;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
    /// <summary>
    /// A condition on a villain's statistic in a filter action: the stat (by its id) lies in Range.
    /// </summary>
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int StatId;

        [ProtoMember(2)]
        public Range Range;
    }
}
