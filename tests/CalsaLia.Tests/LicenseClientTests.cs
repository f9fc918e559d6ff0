/*
 * Drives the license client against a local server that refuses requests: start-up trial and
 * license queries, then whether a live tournament hand is kept. Two further tests check that a
 * request to a closed port fails with a socket error, and that subscription and pack info
 * encrypted with the client's public key decrypts back, with ended packs left out.
 */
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
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class LicenseClientTests
    {
        [Fact]
        public async Task StartAndTableTitleRequestsGetRefusalsFromTheStandInServer()
        {
            // Built on port 0; its Port property is read back into the server setting that the
            // provider connects with.
            using (var server = new RefusingLicenseServer(0))
            {
                ConfigLicenseServer.I.Server = "127.0.0.1 " + server.Port + " 0";

                // The answers and Decryptor read below are checked only after this request
                // completes.
                await LicenseProvider.RequestAsync();

                // The trial comes encrypted for the client's public key and is read with its Decryptor.
                var trial = LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor);
                Assert.False(trial.IsActive);
                // With a refusing server, neither a subscription nor purchased packs come back.
                Assert.Null(LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor));
                Assert.Null(LicenseProvider.LicenseInfoAnswer.PurchasedPacksInfo(LicenseProvider.Decryptor));
                Assert.Same(LicenseProvider.Decryptor, Workflow.Get<IEncryptedMessageSender>().Decryptor);

                // A live tournament whose title no parser reads: the server tells its buy-in and limits, and the
                // stand-in refuses, so its hand (and HUD) is dropped; a cash table isn't asked about.
                var seats = string.Join("\u001E", "0\u001DHero\u001D1500\u001D2\u001D1", "1\u001DBob\u001D1500\u001D0\u001D1");
                // The hand starts with blinds 10/20 and window handle 4242; the same sequence is
                // handed to both managers below.
                var sequence = new DynamicMessagesReceiver(null).OnMessage(string.Join("\u001F", "StartHand", "77", "4242", "10", "20", "0", "9", seats), SideSoftware.StarsHelper);
                var manager = new HandFromMessageManager(Rooms.PokerStars, SideSoftware.StarsHelper, null, null, null);
                manager.GetWindowTitle = hwnd => "Tournament 3070010301 Table 1 - Blinds 10/20 - No Limit Hold'em";
                // No title helper is given for PokerStars, so the tournament title goes unparsed,
                // the server is asked, and its refusal yields null.
                Assert.Null(manager.GetHand(sequence));
                manager.GetWindowTitle = hwnd => "Sirius - $0.01/$0.02 USD - No Limit Hold'em";
                Assert.Equal("Sirius", manager.GetHand(sequence).TableName);

                // iPoker's titles are parsed, but give no buy-in: a tournament is asked of the server as well.
                manager = new HandFromMessageManager(Rooms.IPoker, SideSoftware.IPokerTools, null,
                    TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.IPoker), VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.IPoker));
                manager.GetWindowTitle = hwnd => "Vienna | NL Hold'em | Level 3";
                Assert.Null(manager.GetHand(sequence));
                manager.GetWindowTitle = hwnd => "Vienna | NL Hold'em | 0.01/0.02";
                Assert.Equal("Vienna", manager.GetHand(sequence).TableName);
            }
        }

        [Fact]
        public async Task RequestToAServerThatIsNotThereThrows()
        {
            // Binding to port 0 gets a free port, and stopping the listener leaves nothing on it,
            // so the connect below is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var sender = new EncryptedMessageSender(ServerInfo.Parse("127.0.0.1 " + port + " 0"));

            // ThrowsAnyAsync also accepts exceptions derived from SocketException.
            await Assert.ThrowsAnyAsync<SocketException>(() => sender.RequestAsync(new TrialInfoRequest()));
        }

        [Fact]
        public void LicenseInfoEncryptedForTheClientKeyIsReadBackWithOnlyActivePacks()
        {
            // The address is never contacted here; only the sender's key pair is used.
            var sender = new EncryptedMessageSender(ServerInfo.Parse("127.0.0.1 1 2"));
            // Exporting the client's public key and building a cryptor from it plays the server's
            // side of the exchange.
            var serverSide = AssymetricCryptHelper.GetPublicCryptor(AssymetricCryptHelper.ExportPublicKey(sender.Decryptor));
            var subscription = new SubscriptionInfo { IsActive = true, DateEnds = DateTime.Now.AddDays(3), NlCashMaxBb = 50, LimCashMaxBb = 400, MaxBuyIn = 2200 };
            var packs = new PurchasedPacksInfo();
            packs.Packs.Add(new PurchasedPack { PackId = "active", DateEnds = DateTime.Now.AddDays(1) });
            // DateEnds is a day in the past, so GetActivePacksIds leaves this pack out.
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
