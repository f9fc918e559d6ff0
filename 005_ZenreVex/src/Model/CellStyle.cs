using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A cell's look copied from one cell to others.
    /// </summary>
    [ProtoContract]
    public class CellStyle
    {
        [ProtoMember(1)]
        public FontOptions FontOptions;

        [ProtoMember(2)]
        public Templatable<CellBackground> Background;
    }
}
