/*
 * Holds the indent text and two font settings for descriptions, stored with protobuf and reached
 * through the lazily loaded singleton I.
 */
using Common;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The look of filter and display-option descriptions.
    /// </summary>
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        /// <summary>
        /// The instance is loaded once on first access and cached in _i for later reads.
        /// </summary>
        public static ConfigFilterDescription I { get { return _i ?? (_i = new ConfigFilterDescription().Load()); } }
        private static ConfigFilterDescription _i;

        [ProtoMember(1)]
        public string Indent = "    ";

        [ProtoMember(2)]
        public FontOptions Header1 = new FontOptions { FontSize = 13, Foreground = "#FF000000" };

        [ProtoMember(3)]
        public FontOptions DisplayOptionsFont = new FontOptions { FontSize = 12, Foreground = "#FF000000" };
    }
}
