using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Answer describing the current release, whether updating is required, and English and Russian
    /// links for update details and purchase.
    /// </summary>
    [PacketType( PacketTypes.VersionInfoAnswer )]
    [ProtoContract]
    public class VersionInfo
    {
        [ProtoMember( 1 )]
        public string CurrentVersion;

        [ProtoMember( 2 )]
        public string UpdateDetailsUrl;

        /// <summary>
        /// When true, the client is expected to update rather than continue.
        /// </summary>
        [ProtoMember( 3 )]
        public bool IsRequired;

        [ProtoMember( 4 )]
        public string UpdateDetailsUrlRu;

        [ProtoMember( 5 )]
        public string PurchaseEdgeUrlEn;

        [ProtoMember( 6 )]
        public string PurchaseEdgeUrlRu;
    }
}
