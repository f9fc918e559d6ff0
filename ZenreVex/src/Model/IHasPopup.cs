/*
 * Lets code use HudProfile and PopupProfile alike through their Popup.
 */
namespace ZenreVex.Model
{
    public interface IHasPopup
    {
        Popup Popup { get; set; }
    }
}
