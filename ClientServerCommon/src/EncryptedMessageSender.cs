using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ClientServerCommon
{
    /// <summary>
    /// Sends requests to the licence server, one TCP connection per request, in PacketChannel's format. The client's
    /// RSA key is made once per sender, so it lives as long as the program.
    /// </summary>
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        private readonly ServerInfo server;

        public EncryptedMessageSender(ServerInfo server)
        {
            this.server = server;
            this.Decryptor = new RSACryptoServiceProvider(2048);
        }

        public RSACryptoServiceProvider Decryptor { get; private set; }

        /// <summary>
        /// Throws when the server cannot be reached or answers with another packet than TAnswer.
        /// </summary>
        public async Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet)
        {
            packet.Header = new ClientPacketHeader { PublicKey = AssymetricCryptHelper.ExportPublicKey(this.Decryptor) };

            using (var client = new TcpClient())
            {
                await client.ConnectAsync(this.server.ServerIp, this.server.Port);

                using (var stream = client.GetStream())
                {
                    var session = SessionKey.New();
                    using (var serverKey = AssymetricCryptHelper.GetPublicCryptor(await PacketChannel.ReadBlockAsync(stream)))
                        await PacketChannel.WriteBlockAsync(stream, serverKey.Encrypt(session.ToBytes(), false));

                    await PacketChannel.WritePacketAsync(stream, packet, session.Key, session.RequestIV);
                    var answer = await PacketChannel.ReadPacketAsync(stream, session.Key, session.AnswerIV);

                    if (!(answer is TAnswer))
                        throw new InvalidDataException("The server answered " + (answer?.GetType().Name ?? "nothing") + " instead of " + typeof(TAnswer).Name + ".");

                    return (TAnswer)answer;
                }
            }
        }
    }
}
