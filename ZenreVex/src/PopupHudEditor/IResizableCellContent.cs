/*
 * Content placed in a stats table cell. It exposes bounds for its resizing container and its
 * highlight rectangle, plus a parent cell set by property or method.
 */
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor;

public interface IResizableCellContent
{
	RectViewModel ResizingContainerBounds { get; set; }
	StatsTableCellViewModel ParentCell { get; set; }
	RectViewModel HighlightingRectBounds { get; set; }

	void SetParentCell(StatsTableCellViewModel vell);
}
