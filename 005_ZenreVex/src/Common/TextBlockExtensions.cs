using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public static class TextBlockExtensions
    {
        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
        {
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }
    }
}
