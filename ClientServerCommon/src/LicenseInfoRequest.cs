using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    [PacketType(PacketTypes.LicenseInfoRequest)]
    public class LicenseInfoRequest : IRequestClientPacket<LicenseInfoAnswer>
    {
        #region Implementation of IClientPacket

        /// <summary>
        /// The request carries only the header; the answer is a LicenseInfoAnswer for this client.
        /// </summary>
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        #endregion
    }
}
