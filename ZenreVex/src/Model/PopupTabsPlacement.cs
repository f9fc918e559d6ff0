/*
 * Tab placement options, with None last at value 3.
 */
namespace ZenreVex.Model;

public enum PopupTabsPlacement
{
	TopLeft,
	LeftTop,
	BottomLeft,
	None
}
