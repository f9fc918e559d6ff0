/*
 * Trial state sent encrypted inside a packet, plus a purchase link, with a helper that
 * RSA-decrypts and deserializes it.
 */
using System.Security.Cryptography;
using Common;
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    public class TrialInfo
    {
        [ProtoMember(1)]
        public bool IsActive;

        [ProtoMember(2)]
        public System.DateTime DateEnds;

        public double DaysLeft
        {
            // Recomputed on every read against local time and fractional: an end 36 hours away
            // gives 1.5, and a past end gives a negative value.
            get { return (this.DateEnds - System.DateTime.Now).TotalDays; }
        }
    }

    [PacketType(PacketTypes.TrialInfoAnswer)]
    [ProtoContract]
    public class TrialInfoAnswer
    {
        [ProtoMember(1)]
        public byte[] EncryptedTrialInfo;

        [ProtoMember(2)]
        public string PurchaseUrl;

        /// <summary>
        /// Decrypts with PKCS#1 v1.5 padding (the false argument), then deserializes the plaintext
        /// as TrialInfo; the cryptor must be able to decrypt what the sender encrypted.
        /// </summary>
        public TrialInfo TrialInfo(RSACryptoServiceProvider cryptor)
        {
            return Common.ProtoHelper.Deserialize<TrialInfo>( cryptor.Decrypt( this.EncryptedTrialInfo, false ) );
        }
    }
}
