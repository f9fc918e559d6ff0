using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

using Common;

using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The wire format of the licence protocol: one request and its answer per TCP connection.
    /// 1. The server sends its RSA public key (AssymetricCryptHelper.ExportPublicKey); the server makes a new key
    ///    pair at each start.
    /// 2. The client sends a random SessionKey (made per request) encrypted for that public key (PKCS#1 v1.5).
    /// 3. The client sends the request packet, then the server the answer packet: each is protobuf with a Base128
    ///    length prefix whose tag is its PacketTypes number (TypeIdHelper), encrypted with SymmetricCryptHelper under
    ///    the session key (the request's IV one way, the answer's IV the other).
    /// Every block on the wire is a 4-byte little-endian length and then that many bytes. No key is written into the
    /// program: both keys are made at run time.
    /// </summary>
    public static class PacketChannel
    {
        public const int MaxBlockLength = 1024 * 1024;

        public static async Task WriteBlockAsync(Stream stream, byte[] data)
        {
            await stream.WriteAsync(BitConverter.GetBytes(data.Length), 0, 4);
            await stream.WriteAsync(data, 0, data.Length);
            await stream.FlushAsync();
        }

        public static async Task<byte[]> ReadBlockAsync(Stream stream)
        {
            var lengthBytes = new byte[4];
            await stream.ReadExactlyAsync(lengthBytes, 0, 4);
            var length = BitConverter.ToInt32(lengthBytes, 0);
            if (length < 0 || length > MaxBlockLength)
                throw new InvalidDataException("Block length " + length + " is out of range.");

            var data = new byte[length];
            await stream.ReadExactlyAsync(data, 0, length);
            return data;
        }

        public static byte[] Serialize(object packet)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.NonGeneric.SerializeWithLengthPrefix(stream, packet, PrefixStyle.Base128, TypeIdHelper.GetTypeId(packet.GetType()));
                return stream.ToArray();
            }
        }

        public static Task WritePacketAsync(Stream stream, object packet, byte[] key, byte[] iv)
        {
            return WriteBlockAsync(stream, SymmetricCryptHelper.Encrypt(Serialize(packet), key, iv));
        }

        /// <summary>
        /// Gives null when the decrypted block is no known packet (see SymmetricCryptHelper.DescryptAndDeserialize).
        /// </summary>
        public static async Task<object> ReadPacketAsync(Stream stream, byte[] key, byte[] iv)
        {
            return SymmetricCryptHelper.DescryptAndDeserialize(await ReadBlockAsync(stream), key, iv);
        }
    }

    /// <summary>
    /// The symmetric key of one request: a 32-byte AES key, the IV of the request and the IV of the answer.
    /// </summary>
    public class SessionKey
    {
        public const int Length = 32 + 16 + 16;

        public byte[] Key;
        public byte[] RequestIV;
        public byte[] AnswerIV;

        public static SessionKey New()
        {
            return FromBytes(RandomNumberGenerator.GetBytes(Length));
        }

        public static SessionKey FromBytes(byte[] bytes)
        {
            if (bytes.Length != Length)
                throw new InvalidDataException("A session key has " + Length + " bytes.");

            return new SessionKey
            {
                Key = bytes.AsSpan(0, 32).ToArray(),
                RequestIV = bytes.AsSpan(32, 16).ToArray(),
                AnswerIV = bytes.AsSpan(48, 16).ToArray()
            };
        }

        public byte[] ToBytes()
        {
            var bytes = new byte[Length];
            this.Key.CopyTo(bytes, 0);
            this.RequestIV.CopyTo(bytes, 32);
            this.AnswerIV.CopyTo(bytes, 48);
            return bytes;
        }
    }
}
