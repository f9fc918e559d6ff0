/*
 * Protobuf contracts that each hold one cell style value (border, background or font) as member 1
 * of a MultiEntity.
 */
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class TemplatedBorder : MultiEntity
    {
        [ProtoMember(1)]
        public BorderOptions Border;
    }

    [ProtoContract]
    public class TemplatedBackground : MultiEntity
    {
        [ProtoMember(1)]
        public CellBackground Background;
    }

    [ProtoContract]
    public class TemplatedFont : MultiEntity
    {
        [ProtoMember(1)]
        public FontOptions Font;
    }
}
