/*
 * Keeps a cell's font, background and alignments as one protobuf message; the alignments are saved
 * as integers and read and written through WPF-typed properties.
 */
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

        /// <summary>
        /// The enum's integer value, Center by default; protobuf saves these numbered fields, and
        /// the properties below are marked ProtoIgnore.
        /// </summary>
        [ProtoMember(3)]
        private int verticalAlignment = (int)System.Windows.VerticalAlignment.Center;

        [ProtoMember(4)]
        private int horizontalAlignment = (int)System.Windows.HorizontalAlignment.Center;

        [ProtoIgnore]
        public System.Windows.VerticalAlignment VerticalAlignment
        {
            get { return (System.Windows.VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }

        [ProtoIgnore]
        public System.Windows.HorizontalAlignment HorizontalAlignment
        {
            // Casts to and from the stored integer, like VerticalAlignment.
            get { return (System.Windows.HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }
    }
}
