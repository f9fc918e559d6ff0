/*
 * Symmetric Rijndael (AES-sized block) helpers that encrypt bytes to a stream or array and decrypt
 * them back, with one path that also turns the plaintext into a protobuf object. With the
 * provider's defaults this is CBC mode with PKCS7 padding, so the key must be 16, 24 or 32 bytes
 * and the IV 16 bytes, and both sides must pass the same pair. Data meant for
 * DescryptAndDeserialize must hold a length-prefixed message written with a field number that
 * TypeIdHelper.GetType maps to a type.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using Common;

using ProtoBuf;

namespace ClientServerCommon
{
    public class SymmetricCryptHelper
    {
        #region Decryption
        public static object DescryptAndDeserialize(byte[] data, byte[] key, byte[] iv)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            
            if (key == null)
                throw new ArgumentNullException("key");

            object obj;

            // The Base128 prefix carries a field number, and protobuf-net passes it to
            // TypeIdHelper.GetType to pick the concrete type, so one call can yield any registered
            // packet class.
            Serializer.NonGeneric.TryDeserializeWithLengthPrefix(new MemoryStream(Descrypt(data, key, iv)), PrefixStyle.Base128, TypeIdHelper.GetType, out obj);


            return obj;
        }

        /// <summary>
        /// Decryption runs as a read through a CryptoStream over the ciphertext; wrong key, IV or
        /// truncated data surfaces as a CryptographicException while reading, when padding is
        /// checked.
        /// </summary>
        public static byte[] Descrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var memory = new MemoryStream(data))
            {
                using (var des = new RijndaelManaged())
                {
                    using (
                        var dec = new CryptoStream(memory, des.CreateDecryptor(key, iv), CryptoStreamMode.Read)
                        )
                    {
                        return dec.ReadBytesByChunks( 1024, int.MaxValue );
                    }
                }
            }
        }
        #endregion

        #region Encryption
        /// <summary>
        /// Disposing the CryptoStream writes the final padded block and also closes the caller's
        /// stream, so the stream cannot be written to afterwards.
        /// </summary>
        public static void Encrypt(byte[] data, Stream stream, byte[] key, byte[] iv)
        {
            using (var des = new RijndaelManaged())
            {
                using (
                    var enc = new CryptoStream(stream, des.CreateEncryptor(key, iv), CryptoStreamMode.Write)
                    )
                {
                    enc.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// PKCS7 always adds padding: 20 input bytes become 32, and 16 become 32 as well.
        /// </summary>
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var memory = new MemoryStream())
            {
                using (var des = new RijndaelManaged())
                {
                    using (
                        var enc = new CryptoStream( memory, des.CreateEncryptor( key, iv ), CryptoStreamMode.Write )
                        )
                    {
                        enc.Write( data, 0, data.Length );
                    }

                    // ToArray comes after the CryptoStream is disposed so the final block is
                    // included; a MemoryStream still allows ToArray once closed.
                    return memory.ToArray();
                }
            }
        }
        #endregion
    }
}
