using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A stat popup: the stat's view with the filter's description under it (when there is one).
    /// </summary>
    public class PopupWithDescriptionWindow : PopupWindow
    {
        public PopupWithDescriptionWindow(FrameworkElement content, FrameworkElement description) : base(0, 0)
        {
            var panel = new DockPanel { LastChildFill = true };
            if (description != null)
            {
                DockPanel.SetDock(description, Dock.Bottom);
                panel.Children.Add(description);
            }
            panel.Children.Add(content);
            Content = panel;
        }
    }
}
