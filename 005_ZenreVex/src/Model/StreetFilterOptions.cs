using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The actions a filter asks for on one street.
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1, IsRequired = true)]
        public Streets Street;

        [ProtoMember(2)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();

        public bool IsDefault()
        {
            return Actions.All(x => x.IsDefault());
        }
    }
}
