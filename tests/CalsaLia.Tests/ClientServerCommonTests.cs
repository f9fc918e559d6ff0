/*
 * Checks the client/server packet helpers: a length-prefixed protobuf packet survives symmetric
 * encryption and comes back as its own type, a changed key makes decryption throw, and trial info
 * encrypted with an exported RSA public key is read with the private key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using ProtoBuf;
using Xunit;

namespace CalsaLia.Tests
{
    public class ClientServerCommonTests
    {
        [Fact]
        public void EncryptedPacketIsReadBackAsItsOwnType()
        {
            var key = new byte[32];
            var iv = new byte[16];
            RandomNumberGenerator.Fill(key);
            RandomNumberGenerator.Fill(iv);
            var request = new TableTitleDataRequest { Header = new ClientPacketHeader { PublicKey = new byte[] { 1, 2 } } };

            byte[] plain;
            using (var stream = new MemoryStream())
            {
                // The field number written with the Base128 length prefix is the packet type; this
                // is what lets DescryptAndDeserialize return a TableTitleDataRequest.
                Serializer.NonGeneric.SerializeWithLengthPrefix(stream, request, PrefixStyle.Base128, (int)PacketTypes.TableTitleDataRequest);
                plain = stream.ToArray();
            }

            var read = SymmetricCryptHelper.DescryptAndDeserialize(SymmetricCryptHelper.Encrypt(plain, key, iv), key, iv);

            var packet = Assert.IsType<TableTitleDataRequest>(read);
            Assert.Equal(new byte[] { 1, 2 }, packet.Header.PublicKey);
        }

        [Fact]
        public void WrongKeyFailsToDecrypt()
        {
            var key = new byte[32];
            var iv = new byte[16];
            var data = SymmetricCryptHelper.Encrypt(new byte[] { 1, 2, 3 }, key, iv);
            // The key is changed after encryption, so decryption runs with a key other than the
            // one used to encrypt.
            key[0] = 1;

            Assert.ThrowsAny<CryptographicException>(() => SymmetricCryptHelper.Descrypt(data, key, iv));
        }

        [Fact]
        public void TrialInfoEncryptedForThePublicKeyIsReadWithThePrivateOne()
        {
            using (var client = new RSACryptoServiceProvider(1024))
            {
                // The client's public key is exported and re-imported, as the server would receive
                // it.
                var serverSide = AssymetricCryptHelper.GetPublicCryptor(AssymetricCryptHelper.ExportPublicKey(client));
                var ends = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Local);
                var answer = new TrialInfoAnswer
                {
                    EncryptedTrialInfo = serverSide.Encrypt(ProtoHelper.SerializeToBytes(new TrialInfo { IsActive = true, DateEnds = ends }), false)
                };

                var info = answer.TrialInfo(client);

                Assert.True(info.IsActive);
                Assert.Equal(ends, info.DateEnds);
                // Holds while the current date is before the end date set above.
                Assert.True(info.DaysLeft > 0);
            }
        }
    }
}
