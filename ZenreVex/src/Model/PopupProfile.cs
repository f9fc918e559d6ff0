using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A popup profile: the main popup shown for a player.
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity, IHasPopup
    {
        [ProtoMember(1)]
        public Popup Popup { get; set; }
    }
}
