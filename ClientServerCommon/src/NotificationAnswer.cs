/*
 * Server answer that tells the client whether it must close, and why.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    [PacketType(PacketTypes.NotificationAnswer)]
    public class NotificationAnswer
    {
        [ProtoMember(1)]
        public bool CloseApplicationRequired;

        /// <summary>
        /// Only meaningful when CloseApplicationRequired is true.
        /// </summary>
        [ProtoMember(2)]
        public ClosingReasons Reason;
    }
}
