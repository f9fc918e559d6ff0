using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A window listing hands one under another, each drawn as a HandView; title is the window's title.
    /// </summary>
    public class HandListWindow : Window
    {
        public HandListWindow(IEnumerable<HandViewData> hands, string title)
        {
            Title = title ?? "Hands";
            Width = 600;
            SizeToContent = SizeToContent.Height;
            var panel = new StackPanel();
            foreach (var data in hands)
                panel.Children.Add(new HandView(data.Hand, data.HeroName, data.FilterGroup) { Margin = new Thickness(0, 0, 0, 6) });
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }
    }
}
