using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Logical element for a line of text in the given font options.
    /// </summary>
    public class TextBlockLogical : FrameworkElementLogical
    {
        public string Text;
        public FontOptions FontOptions = FontOptions.Default.Clone();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return SetProperties(new TextBlock { Text = Text }.WithFontOptions(FontOptions));
        }
    }
}
