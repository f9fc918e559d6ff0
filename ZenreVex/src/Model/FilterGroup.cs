using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named group of hands given by a filter, with its short id and abbreviation.
    /// </summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public int ShortId;

        [ProtoMember(3)]
        public string Abbreviation;
    }
}
