// Stand-in for the licence server (the vendor's remote service, which no registry serves). It speaks the real
// protocol of ClientServerCommon (PacketChannel) on 127.0.0.1 and answers every request with a refusal: the trial
// is not active, there is no subscription and no purchased pack, no serial is verified, no nickname is bound, and
// every table is out of the licence limits. Nothing makes it grant anything.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;

using ClientServerCommon;

using Common;

namespace LicenseServer
{
    public class RefusingLicenseServer : IDisposable
    {
        private const string Refusal = "This licence server grants no licence.";

        private readonly TcpListener listener;

        private readonly RSACryptoServiceProvider key = new RSACryptoServiceProvider(1024);

        /// <summary>
        /// Port 0 takes a free port; Port tells which.
        /// </summary>
        public RefusingLicenseServer(int port)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            Task.Run(this.AcceptAsync);
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            this.listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await this.listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                _ = Task.Run(() => this.ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    await PacketChannel.WriteBlockAsync(stream, AssymetricCryptHelper.ExportPublicKey(this.key));
                    var session = SessionKey.FromBytes(this.key.Decrypt(await PacketChannel.ReadBlockAsync(stream), false));

                    var request = await PacketChannel.ReadPacketAsync(stream, session.Key, session.RequestIV);
                    var answer = Refuse(request);
                    if (answer != null)
                        await PacketChannel.WritePacketAsync(stream, answer, session.Key, session.AnswerIV);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Request failed: " + ex.Message);
            }
        }

        private static object Refuse(object request)
        {
            if (request is TrialInfoRequest)
            {
                using (var client = AssymetricCryptHelper.GetPublicCryptor(((TrialInfoRequest)request).Header.PublicKey))
                    return new TrialInfoAnswer
                    {
                        EncryptedTrialInfo = client.Encrypt(ProtoHelper.SerializeToBytes(new TrialInfo { IsActive = false, DateEnds = DateTime.Now }), false)
                    };
            }

            if (request is LicenseInfoRequest)
                return new LicenseInfoAnswer(); // no subscription, no packs

            if (request is VersionInfoRequest)
                return new VersionInfo { CurrentVersion = ((VersionInfoRequest)request).CurrentClientVersion, IsRequired = false };

            if (request is VerifySerialRequest)
                return new VerifySerialAnswer { IsSerialVerified = false, UnverifiedReason = Refusal };

            if (request is SerialNicknameBindRequest)
                return new SerialNicknameBindAnswer { IsHudAllowed = false, Reason = Refusal };

            if (request is TableTitleDataRequest)
                return new TableTitleData { TableTitle = ((TableTitleDataRequest)request).TableTitle, IsOutOfLicenseLimits = true };

            Console.Error.WriteLine("Unknown request: " + (request?.GetType().Name ?? "none"));
            return null;
        }
    }
}
