/*
 * Holds every look-and-layout option of a shown hand in one protobuf-serialized object reached
 * through the singleton I. Colours are kept as text, font and card sizes as doubles, and layout
 * choices as flags. The fields marked IsRequired are the doubles and the flags that start true, so
 * a saved zero or false is written and read back rather than dropped and replaced by the initial
 * value.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// The look of a shown hand; colours as "#AARRGGBB" text.
    /// </summary>
    [ProtoContract]
    public class ConfigHandView : SingleFileObject<ConfigHandView>
    {
        /// <summary>
        /// Loaded on first access by calling Load() on a new instance; the result is cached in _i.
        /// </summary>
        public static ConfigHandView I { get { return _i ?? (_i = new ConfigHandView().Load()); } }
        private static ConfigHandView _i;

        [ProtoMember(1)]
        public string BackgroundColor = "#FFFFFFFF";

        [ProtoMember(2)]
        public string PotColor = "#FF000000";

        [ProtoMember(3)]
        public string InfoColor = "#FF808080";

        [ProtoMember(4)]
        public string GroupColor = "#FF0000FF";

        [ProtoMember(5)]
        public string HeartsColor = "#FFFF0000";

        [ProtoMember(6)]
        public string SpadesColor = "#FF000000";

        [ProtoMember(7)]
        public string DiamondsColor = "#FF0000FF";

        [ProtoMember(8)]
        public string ClubsColor = "#FF008000";

        /// <summary>
        /// Each seat position has its own colour field, and all of them start with the same value.
        /// </summary>
        [ProtoMember(9)]
        public string UtgColor = "#FF000000";

        [ProtoMember(10)]
        public string Utg1Color = "#FF000000";

        [ProtoMember(11)]
        public string Utg2Color = "#FF000000";

        [ProtoMember(12)]
        public string MpColor = "#FF000000";

        [ProtoMember(13)]
        public string Mp1Color = "#FF000000";

        [ProtoMember(14)]
        public string Mp2Color = "#FF000000";

        [ProtoMember(15)]
        public string COColor = "#FF000000";

        [ProtoMember(16)]
        public string BtnColor = "#FF000000";

        [ProtoMember(17)]
        public string SBColor = "#FF000000";

        [ProtoMember(18)]
        public string BBColor = "#FF000000";

        [ProtoMember(19)]
        public string CardsAbbreviationForeground = "#FF000000";

        /// <summary>
        /// IsRequired, so a saved 0 is written and read back instead of turning into 12 again on
        /// load.
        /// </summary>
        [ProtoMember(20, IsRequired = true)]
        public double ActionFontSize = 12;

        [ProtoMember(21, IsRequired = true)]
        public double HerosActionFontSize = 12;

        [ProtoMember(22, IsRequired = true)]
        public double PotFontSize = 12;

        [ProtoMember(23, IsRequired = true)]
        public double GroupFontSize = 12;

        [ProtoMember(24, IsRequired = true)]
        public double InfoFontSize = 11;

        [ProtoMember(25, IsRequired = true)]
        public double CardsWidth = 30;

        /// <summary>
        /// Of the three amount fields, only this one starts true, so only it needs IsRequired to
        /// keep a saved false; the other two start false and need nothing more.
        /// </summary>
        [ProtoMember(26, IsRequired = true)]
        public bool AmountInBB = true;

        [ProtoMember(27)]
        public bool AmountInDollars;

        [ProtoMember(28)]
        public bool ToNotShowAmount;

        [ProtoMember(29)]
        public bool IsAllActionInOneRow;

        [ProtoMember(30)]
        public bool IsEveryActionInOneRow;

        /// <summary>
        /// Of the three row-layout flags, only this one starts true; IsRequired keeps a saved false
        /// from reverting to true on reload.
        /// </summary>
        [ProtoMember(31, IsRequired = true)]
        public bool IsOneActionRoundInOneRow = true;

        [ProtoMember(32, IsRequired = true)]
        public bool IsHerosActionBold = true;

        [ProtoMember(33)]
        public bool IsPotAboveBoardCards;

        [ProtoMember(34)]
        public bool IsPotUnderBoardCards;

        /// <summary>
        /// Of the pot-placement flags, only this one starts true, so only it carries IsRequired.
        /// </summary>
        [ProtoMember(35, IsRequired = true)]
        public bool IsPotInScopes = true;

        [ProtoMember(36)]
        public bool IsGroupAboveBoardCards;

        [ProtoMember(37)]
        public bool IsGroupUnderBoardCards;

        [ProtoMember(38, IsRequired = true)]
        public bool ShowAnte = true;

        [ProtoMember(39)]
        public bool ShowBlindsLevelBeforeCards;

        [ProtoMember(40)]
        public bool AutoReplay;
    }
}
