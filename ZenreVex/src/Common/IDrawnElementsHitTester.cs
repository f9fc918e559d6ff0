using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// An element that draws its items itself: which drawn item lies under a point of it, or null.
    /// </summary>
    public interface IDrawnElementsHitTester
    {
        object GetHitedDrawnElement(Point point);
    }
}
