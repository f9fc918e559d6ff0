using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using LicenseServer;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests
{
    public class LicenseClientTests
    {
        [Fact]
        public async Task StartRequestsGetRefusalsFromTheStandInServer()
        {
            using (var server = new RefusingLicenseServer(0))
            {
                ConfigLicenseServer.I.Server = "127.0.0.1 " + server.Port + " 0";

                await LicenseProvider.RequestAsync();

                // The trial comes encrypted for the client's public key and is read with its Decryptor.
                var trial = LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor);
                Assert.False(trial.IsActive);
                Assert.Null(LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor));
                Assert.Null(LicenseProvider.LicenseInfoAnswer.PurchasedPacksInfo(LicenseProvider.Decryptor));
                Assert.Same(LicenseProvider.Decryptor, Workflow.Get<IEncryptedMessageSender>().Decryptor);
            }
        }

        [Fact]
        public async Task RequestToAServerThatIsNotThereThrows()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var sender = new EncryptedMessageSender(ServerInfo.Parse("127.0.0.1 " + port + " 0"));

            await Assert.ThrowsAnyAsync<SocketException>(() => sender.RequestAsync(new TrialInfoRequest()));
        }

        [Fact]
        public void LicenseInfoEncryptedForTheClientKeyIsReadBackWithOnlyActivePacks()
        {
            var sender = new EncryptedMessageSender(ServerInfo.Parse("127.0.0.1 1 2"));
            var serverSide = AssymetricCryptHelper.GetPublicCryptor(AssymetricCryptHelper.ExportPublicKey(sender.Decryptor));
            var subscription = new SubscriptionInfo { IsActive = true, DateEnds = DateTime.Now.AddDays(3), NlCashMaxBb = 50, LimCashMaxBb = 400, MaxBuyIn = 2200 };
            var packs = new PurchasedPacksInfo();
            packs.Packs.Add(new PurchasedPack { PackId = "active", DateEnds = DateTime.Now.AddDays(1) });
            packs.Packs.Add(new PurchasedPack { PackId = "ended", DateEnds = DateTime.Now.AddDays(-1) });
            var answer = new LicenseInfoAnswer
            {
                EncryptedSubscriptionInfo = serverSide.Encrypt(ProtoHelper.SerializeToBytes(subscription), false),
                EncryptedPurchasedPacksInfo = serverSide.Encrypt(ProtoHelper.SerializeToBytes(packs), false)
            };

            Assert.True(subscription.Equals(answer.SubscriptionInfo(sender.Decryptor)));
            Assert.Equal(new[] { "active" }, answer.PurchasedPacksInfo(sender.Decryptor).GetActivePacksIds().ToArray());
        }
    }
}
