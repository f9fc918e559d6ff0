using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A filter's description as shown under its stat popup: its name and its own description.
    /// </summary>
    public static class FilterDescriptionViewHelper
    {
        public static TextBlock GetDescriptionView(this Filter filter)
        {
            var tb = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8, 4, 8, 4), MaxWidth = 400 };
            tb.Inlines.Add(new Bold(new Run(filter.Name)));
            if (!string.IsNullOrWhiteSpace(filter.Description))
            {
                tb.Inlines.Add(new LineBreak());
                tb.Inlines.Add(new Run(filter.Description));
            }
            return tb;
        }
    }
}
