using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A cell of a stats table: its place and spans, background, border, padding and content.
    /// IsDisplayOptionsHidden is the pack lock on its display conditions.
    /// </summary>
    [ProtoContract]
    public class StatsTableCell
    {
        /// <summary>
        /// The look of a new cell.
        /// </summary>
        public static readonly StatsTableCell Default = new StatsTableCell { Padding = new SerializableThickness(1) };

        [ProtoMember(1)]
        public int Column;

        [ProtoMember(2)]
        public int Row;

        [ProtoMember(3, IsRequired = true)]
        public int ColumnSpan = 1;

        [ProtoMember(4, IsRequired = true)]
        public int RowSpan = 1;

        [ProtoMember(5)]
        public Templatable<CellBackground> Background;

        [ProtoMember(6)]
        public Templatable<BorderOptions> Border;

        [ProtoMember(7)]
        public SerializableThickness BorderThickness = new SerializableThickness();

        [ProtoMember(8)]
        public SerializableThickness Padding = new SerializableThickness();

        [ProtoMember(9)]
        public ProtoObject Content;

        [ProtoMember(10)]
        public bool IsDisplayOptionsHidden;

        /// <summary>
        /// Kept as numbers, so that loading and saving a cell needs no WPF.
        /// </summary>
        [ProtoMember(11)]
        private int verticalAlignment = (int)System.Windows.VerticalAlignment.Center;

        [ProtoMember(12)]
        private int horizontalAlignment = (int)System.Windows.HorizontalAlignment.Center;

        /// <summary>When the cell's content is shown; null for always.</summary>
        [ProtoMember(13)]
        public DisplayOptions DisplayOptions;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        [ProtoIgnore]
        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }

        [ProtoIgnore]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }
    }
}
