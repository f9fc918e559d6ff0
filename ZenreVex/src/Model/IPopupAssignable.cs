/*
 * Exposes a popup id and, as a separate settable property, a flag for whether a popup is assigned.
 */
namespace ZenreVex.Model;

public interface IPopupAssignable
{
    int AssignedPopupId { get; set; }
    bool IsPopupAssigned { get; set; }
}
