using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A hand in a note: its history text and its offset in the note's document.
    /// </summary>
    [ProtoContract]
    public class NotedHand
    {
        [ProtoMember(1)]
        public string Hh;

        [ProtoMember(2)]
        public int OffsetIndex;
    }
}
