/*
 * Client request for trial status, carrying only the header and answered by TrialInfoAnswer.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    [PacketType(PacketTypes.TrialInfoRequest)]
    public class TrialInfoRequest : IRequestClientPacket<TrialInfoAnswer>
    {
        #region Implementation of IClientPacket

        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        #endregion
    }
}
