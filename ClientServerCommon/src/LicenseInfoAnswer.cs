using System.Security.Cryptography;

using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The client's subscription and purchased packs, each encrypted by the server for the public key
    /// of the request's header, as TrialInfoAnswer does; a null part means none.
    /// </summary>
    [PacketType(PacketTypes.LicenseInfoAnswer)]
    [ProtoContract]
    public class LicenseInfoAnswer
    {
        [ProtoMember(1)]
        public byte[] EncryptedSubscriptionInfo;

        [ProtoMember(2)]
        public byte[] EncryptedPurchasedPacksInfo;

        public SubscriptionInfo SubscriptionInfo(RSACryptoServiceProvider cryptor)
        {
            if (this.EncryptedSubscriptionInfo == null)
                return null;

            return Common.ProtoHelper.Deserialize<SubscriptionInfo>(cryptor.Decrypt(this.EncryptedSubscriptionInfo, false));
        }

        public PurchasedPacksInfo PurchasedPacksInfo(RSACryptoServiceProvider cryptor)
        {
            if (this.EncryptedPurchasedPacksInfo == null)
                return null;

            return Common.ProtoHelper.Deserialize<PurchasedPacksInfo>(cryptor.Decrypt(this.EncryptedPurchasedPacksInfo, false));
        }
    }
}
