/*
 * Server answer stating whether a serial was verified and, if not, why.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [PacketType(PacketTypes.VerifySerialAnswer)]
    [ProtoContract]
    public class VerifySerialAnswer
    {
        [ProtoMember(1)]
        public bool IsSerialVerified;

        [ProtoMember(2)]
        public string UnverifiedReason;
    }
}
