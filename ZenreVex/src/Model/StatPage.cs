using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One tab of a popup, with its title and the items placed on it.
    /// </summary>
    [ProtoContract]
    public class StatPage : MultiEntity
    {
        [ProtoMember(1)]
        public string Title;

        [ProtoMember(2)]
        public List<StatPageItem> Items = new List<StatPageItem>();

        /// <summary>A deep copy (items included).</summary>
        public StatPage Clone()
        {
            return global::Common.ProtoHelper.CloneByProto(this);
        }
    }
}
