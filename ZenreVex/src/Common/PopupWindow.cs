/*
 * A frameless popup window, kept on top and left out of the taskbar, that sizes to its content and
 * pushes the content in by a fixed margin.
 */
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// A borderless popup window that sizes to its content and keeps the given space around it.
    /// </summary>
    public class PopupWindow : Window
    {
        private readonly Thickness contentMargin;

        public PopupWindow(double marginX, double marginY)
        {
            // marginX goes on the left and right, marginY on the top and bottom.
            contentMargin = new Thickness(marginX, marginY, marginX, marginY);
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Topmost = true;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Only content that is a FrameworkElement gets the margin; other content is shown
            // without it.
            if (newContent is FrameworkElement element)
                element.Margin = contentMargin;
        }
    }
}
