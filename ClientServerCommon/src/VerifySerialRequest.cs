/*
 * Client request to verify a serial given as a Guid, answered by VerifySerialAnswer.
 */
using System;

using ProtoBuf;

namespace ClientServerCommon
{
    [PacketType(PacketTypes.VerifySerialRequest)]
    [ProtoContract]
    public class VerifySerialRequest : IRequestClientPacket<VerifySerialAnswer>
    {
        /// <summary>
        /// Member 2, after the header at 1; protobuf-net writes a Guid in its own built-in layout.
        /// </summary>
        [ProtoMember(2)]
        public Guid Serial;


        #region Implementation of IClientPacket

        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        #endregion
    }
}
