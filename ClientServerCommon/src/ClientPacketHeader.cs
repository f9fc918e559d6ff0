using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// Sent first in every request: the client's public RSA key (AssymetricCryptHelper.ExportPublicKey),
    /// which the server uses to encrypt the answers meant for this client only.
    /// </summary>
    [ProtoContract]
    public class ClientPacketHeader
    {
        [ProtoMember(1)]
        public byte[] PublicKey;
    }
}
