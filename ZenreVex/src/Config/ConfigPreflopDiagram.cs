using System.Collections.Generic;
using Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// When the second preflop diagram is shown, and the size of new diagrams.
    /// </summary>
    [ProtoContract]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        public static ConfigPreflopDiagram I { get { return _i ?? (_i = new ConfigPreflopDiagram().Load()); } }
        private static ConfigPreflopDiagram _i;

        [ProtoMember(1)]
        public bool DoNotDisplaySecondDiagramAtAll;

        [ProtoMember(2)]
        public bool DisplaySecondDiagramSeparateInStatsPopup;

        [ProtoMember(3)]
        public bool DoNotDisplayDoubleDiagramInHUD;

        [ProtoMember(4)]
        public bool DoNotDisplaySecondDiagramInMainPopup;

        [ProtoMember(5)]
        public int LastCreatedDiagramSizeId;

        /// <summary>Colours of raise cells by their frequency (percent of the diagram's average).</summary>
        [ProtoMember(6)]
        public List<ColorRange> RaiseColorRanges = new List<ColorRange>();

        /// <summary>Colours of call cells by their frequency (percent of the diagram's average).</summary>
        [ProtoMember(7)]
        public List<ColorRange> CallColorRanges = new List<ColorRange>();

        [ProtoMember(8)]
        public List<ColorRange> ActionProfitRanges = new List<ColorRange>();
    }
}
