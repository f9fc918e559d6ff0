using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A note's document: its XAML without the hands, and the hands with the offsets where they
    /// stand (NoteDocumentConverter turns it into a FlowDocument and back).
    /// </summary>
    [ProtoContract]
    public class NoteBoxData
    {
        [ProtoMember(1)]
        public string DocumentsXaml;

        [ProtoMember(2)]
        public List<NotedHand> NotedHands = new List<NotedHand>();
    }
}
