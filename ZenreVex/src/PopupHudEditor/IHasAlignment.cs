using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content aligned inside its cell.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }
}
