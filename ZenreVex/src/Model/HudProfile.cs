using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A HUD profile: the popup laid out over each seat.
    /// </summary>
    [ProtoContract]
    public class HudProfile : MultiEntity, IHasPopup
    {
        [ProtoMember(1)]
        public Popup Popup { get; set; }
    }
}
