/*
 * Turns an RSA public key into portable bytes and back: XML without private parameters, encoded as
 * UTF-16, and rebuilt into a new provider on the other side.
 */
using System.Security.Cryptography;
using System.Text;

namespace ClientServerCommon
{
    public class AssymetricCryptHelper
    {
        public static byte[] ExportPublicKey(RSACryptoServiceProvider rsa)
        {
            // The false argument exports only the modulus and exponent.
            var key = rsa.ToXmlString(false);
            return Encoding.Unicode.GetBytes(key);
        }

        public static RSACryptoServiceProvider GetPublicCryptor(byte[] key)
        {
            var rsaPub = new RSACryptoServiceProvider();
            // The bytes must be UTF-16, matching ExportPublicKey, or the XML will not parse.
            rsaPub.FromXmlString(Encoding.Unicode.GetString(key));

            return rsaPub;
        }
    }
}
