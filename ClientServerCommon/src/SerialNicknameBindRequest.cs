/*
 * Client request that binds a serial to a nickname in a room; its generic interface names
 * SerialNicknameBindAnswer as the reply type.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    [PacketType(PacketTypes.SerialNicknameBindRequest)]
    public class SerialNicknameBindRequest : IRequestClientPacket<SerialNicknameBindAnswer>
    {
        [ProtoMember(2)]
        public string Serial;

        [ProtoMember(3)]
        public string Nickname;

        [ProtoMember(4)]
        public int RoomId;

        #region Implementation of IClientPacket

        /// <summary>
        /// The header takes member 1, so payload fields start at 2.
        /// </summary>
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        #endregion
    }
}
