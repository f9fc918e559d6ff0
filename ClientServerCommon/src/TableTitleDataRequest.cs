/*
 * Client request naming a table title and room; the interface ties it to a TableTitleData reply.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    [PacketType(PacketTypes.TableTitleDataRequest)]
    public class TableTitleDataRequest : IRequestClientPacket<TableTitleData>
    {
        #region Implementation of IClientPacket

        /// <summary>
        /// Header is member 1; the request's own fields use 2 and 3.
        /// </summary>
        [ProtoMember(1)]
        public ClientPacketHeader Header { get; set; }

        #endregion

        [ProtoMember(2)]
        public string TableTitle { get; set; }

        [ProtoMember(3)]
        public int RoomId { get; set; }
    }
}
