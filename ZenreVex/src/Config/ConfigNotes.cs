/*
 * Holds font sizes and colour text for notes and their dates, stored with protobuf and loaded once
 * through the singleton I; the two font sizes are IsRequired so a saved 0 is kept.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The look of player notes; colours as "#AARRGGBB" text.
    /// </summary>
    [ProtoContract]
    public class ConfigNotes : SingleFileObject<ConfigNotes>
    {
        public static ConfigNotes I { get { return _i ?? (_i = new ConfigNotes().Load()); } }
        private static ConfigNotes _i;

        /// <summary>
        /// Notes start at 12 and dates at 10.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double NotesFontSize = 12;

        [ProtoMember(2)]
        public string NotesForeground = "#FF000000";

        [ProtoMember(3, IsRequired = true)]
        public double DateFontSize = 10;

        [ProtoMember(4)]
        public string DateForeground = "#FF808080";

        [ProtoMember(5)]
        public string Background = "#FFFFFFE0";

        [ProtoMember(6)]
        public string SeparatorBrush = "#FFC0C0C0";

        [ProtoMember(7)]
        public string StatNoteMarkerBrush = "#FFFFA500";
    }
}
