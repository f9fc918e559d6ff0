using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public static class TextBlockExtensions
    {
        /// <summary>Applies the font size, colour and underline of the options to the run.</summary>
        public static Run WithFontOptions(this Run run, FontOptions options)
        {
            run.FontSize = options.FontSize;
            if (!string.IsNullOrEmpty(options.Foreground))
                run.Foreground = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString(options.Foreground);
            if (options.IsUnderlined)
                run.TextDecorations = System.Windows.TextDecorations.Underline;
            return run;
        }

        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
        {
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }
    }
}
