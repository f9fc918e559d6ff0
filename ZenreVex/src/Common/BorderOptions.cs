using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Which edges of a cell or item get a border, how thick and in which colour.
    /// </summary>
    [ProtoContract]
    public class BorderOptions
    {
        [ProtoMember(1, IsRequired = true)]
        public BorderTypes BorderType;

        [ProtoMember(2)]
        public double EdgeValue;

        [ProtoMember(3)]
        public string Color;
    }

    public enum BorderTypes
    {
        NoBoder,
        All,
        Outer,
        Inner,
        LeftOnly,
        TopOnly,
        RightOnly,
        BottomOnly
    }
}
