/*
 * Server answer to a serial and nickname binding, saying whether the HUD may run.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    [PacketType(PacketTypes.SerialNicknameBindAnswer)]
    public class SerialNicknameBindAnswer
    {
        [ProtoMember(1)]
        public bool IsHudAllowed;

        /// <summary>
        /// Explanation text for the decision.
        /// </summary>
        [ProtoMember(2)]
        public string Reason;
    }
}
