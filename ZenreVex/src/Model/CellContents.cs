using System;
using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Plain text in a cell; a click may open an assigned popup.
    /// </summary>
    [ProtoContract]
    public class TextCellContent : ProtoObject, IPopupAssignable
    {
        [ProtoMember(1)]
        public string Text;

        [ProtoMember(2)]
        public FontOptions FontOptions;

        [ProtoMember(3)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(4)]
        public bool IsPopupAssigned { get; set; }

        /// <summary>
        /// The id of the filter whose value picks the colour; 0 for none.
        /// </summary>
        [ProtoMember(5)]
        public int ColorRangesDependancyId;

        /// <summary>
        /// The text's colour by the dependancy filter's value: the first range that holds it.
        /// </summary>
        [ProtoMember(6)]
        public List<ColorRange> ColorRanges = new List<ColorRange>();

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }
    }

    /// <summary>
    /// A statistic in a cell: the value of a filter or an expression stat, by its id. Each closed
    /// StatCellContent&lt;T&gt; is registered as a subtype by ModelModule.LoadProtoMetadata.
    /// </summary>
    [ProtoContract]
    public class StatCellContent : ProtoObject, IPopupAssignable
    {
        [ProtoMember(1)]
        public int EntityId;

        [ProtoMember(2)]
        public FontOptions FontOptions;

        [ProtoMember(3)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(4)]
        public bool IsPopupAssigned { get; set; }

        [ProtoMember(5)]
        public int ColorRangesDependancyId;

        [ProtoMember(6)]
        public bool DoNotShowVsHeroStatInScopes;

        [ProtoMember(7)]
        public bool DoNotSubstituteByVsHeroStat;

        /// <summary>
        /// Kept as numbers, so that loading and saving needs no WPF.
        /// </summary>
        [ProtoMember(8)]
        private int verticalAlignment = (int)System.Windows.VerticalAlignment.Center;

        [ProtoMember(9)]
        private int horizontalAlignment = (int)System.Windows.HorizontalAlignment.Center;

        /// <summary>
        /// The value's colour: the first range that holds the value (or the dependancy filter's).
        /// </summary>
        [ProtoMember(10)]
        public List<ColorRange> ColorRanges = new List<ColorRange>();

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

    [ProtoContract]
    public class StatCellContent<T> : StatCellContent where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }
    }

    [ProtoContract]
    public class BadgeCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int BadgeId;

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            BadgeId = badge.Id;
        }
    }

    /// <summary>
    /// Bars of the hand-strength groups a filter's hands reach postflop.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public bool IsVertical;

        [ProtoMember(3)]
        public bool ShowPercents;

        [ProtoMember(4)]
        public bool ShowHandsCount;

        [ProtoMember(5)]
        public bool ShowWeakHandsPercent;

        [ProtoMember(6)]
        public bool IndicatorsHasEqualSizes;

        [ProtoMember(7)]
        public bool DivideValuesByWtsd;
    }

    /// <summary>
    /// The player's notes of one note group.
    /// </summary>
    [ProtoContract]
    public class NotesContainer : ProtoObject
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string NoteGroupTitle;

        public NoteGroup NoteGroup
        {
            get { return new NoteGroup { Id = Id, Title = NoteGroupTitle }; }
        }
    }

    [ProtoContract]
    public class HandsContainer : ProtoObject
    {
    }

    [ProtoContract]
    public class NotesIconCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject
    {
    }

    /// <summary>
    /// The preflop range chart of a filter, at one of the allowed sizes.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public int SizeId;
    }
}
