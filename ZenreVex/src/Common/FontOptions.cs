/*
 * A text style that protobuf-net serializes by the member tags 1 to 3, and that Clone copies.
 */
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Text look: size, colour (as "#AARRGGBB" text) and underline.
    /// </summary>
    [ProtoContract]
    public class FontOptions
    {
        public static readonly FontOptions Default = new FontOptions { FontSize = 12, Foreground = "#FF000000" };

        [ProtoMember(1)]
        public double FontSize;

        [ProtoMember(2)]
        public string Foreground;

        [ProtoMember(3)]
        public bool IsUnderlined;

        public FontOptions Clone()
        {
            // A shallow copy is enough because the fields are a double, an immutable string and a
            // bool, so the copy shares nothing mutable.
            return (FontOptions)MemberwiseClone();
        }
    }
}
