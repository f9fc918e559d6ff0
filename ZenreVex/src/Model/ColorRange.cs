using ProtoBuf;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour for stat values inside a range, for example [0, 15] in "#FF0000".
    /// </summary>
    [ProtoContract]
    public class ColorRange
    {
        [ProtoMember(1)]
        public Range Range;

        /// <summary>
        /// The colour as text ("#AARRGGBB" or "#RRGGBB"), as FontOptions keeps its colours.
        /// </summary>
        [ProtoMember(2)]
        public string Color;
    }
}
