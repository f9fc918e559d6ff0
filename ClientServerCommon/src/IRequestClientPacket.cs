namespace ClientServerCommon
{
    /// <summary>
    /// A request sent by the client; T is the packet the server answers with.
    /// </summary>
    public interface IRequestClientPacket<T>
    {
        ClientPacketHeader Header { get; set; }
    }
}
