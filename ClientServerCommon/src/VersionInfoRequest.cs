using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Client request that reports the running client's version and expects VersionInfo back.
    /// </summary>
    [PacketType(PacketTypes.VersionInfoRequest)]
    [ProtoContract]
    public class VersionInfoRequest : IRequestClientPacket<VersionInfo>
    {
        #region Implementation of IClientPacket

        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        #endregion

        /// <summary>
        /// Sent as plain text with no format enforced here.
        /// </summary>
        [ProtoMember(2)]
        public string CurrentClientVersion;
    }
}
