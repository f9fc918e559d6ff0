using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A cell's background colour, as "#AARRGGBB" text.
    /// </summary>
    [ProtoContract]
    public class CellBackground
    {
        public static readonly CellBackground Default = new CellBackground { Color = "#00FFFFFF" };

        [ProtoMember(1)]
        public string Color;
    }
}
