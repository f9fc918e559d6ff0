using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ClientServerCommon
{
    public interface IEncryptedMessageSender
    {
        /// <summary>
        /// The client's RSA key: its public half goes in every request's header, and it decrypts the parts of the
        /// answers that the server encrypted for this client (TrialInfoAnswer.TrialInfo, LicenseInfoAnswer).
        /// </summary>
        RSACryptoServiceProvider Decryptor { get; }

        Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet);
    }
}
