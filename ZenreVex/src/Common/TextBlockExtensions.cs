/*
 * Fluent helpers that style WPF text elements. Each sets font size, foreground and underline from
 * FontOptions on a Run, a TextBlock or any Inline, and returns the same object so calls can chain.
 * The TextBlock and Inline versions fall back to FontOptions.Default for missing options or colour
 * and build brushes through ToBrush. Underline is only ever set when asked for; a false
 * IsUnderlined leaves any decoration the element already has.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;

namespace ZenreVex.Common
{
    public static class TextBlockExtensions
    {
        /// <summary>Applies the font size, colour and underline of the options to the run.</summary>
        public static Run WithFontOptions(this Run run, FontOptions options)
        {
            // Expects non-null options, unlike the other overloads. A call on a Run binds here
            // rather than to the generic Inline version, since C# prefers the non-generic
            // overload.
            run.FontSize = options.FontSize;
            // BrushConverter parses colour strings such as "#FFFF0000". A null or empty Foreground
            // keeps the run's current brush.
            if (!string.IsNullOrEmpty(options.Foreground))
                run.Foreground = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString(options.Foreground);
            if (options.IsUnderlined)
                run.TextDecorations = System.Windows.TextDecorations.Underline;
            return run;
        }

        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
        {
            // Appends after any inlines already present, in the order given.
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }

        /// <summary>
        /// Size, colour and underline of the font options (the default options where none).
        /// </summary>
        public static TextBlock WithFontOptions(this TextBlock textBlock, FontOptions fontOptions)
        {
            fontOptions = fontOptions ?? FontOptions.Default;
            textBlock.FontSize = fontOptions.FontSize;
            // A null Foreground falls back to the default colour, so the text block always gets a
            // brush.
            textBlock.Foreground = (fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            if (fontOptions.IsUnderlined)
                textBlock.TextDecorations = TextDecorations.Underline;
            return textBlock;
        }

        public static T WithFontOptions<T>(this T inline, FontOptions fontOptions) where T : Inline
        {
            fontOptions = fontOptions ?? FontOptions.Default;
            inline.FontSize = fontOptions.FontSize;
            inline.Foreground = (fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            if (fontOptions.IsUnderlined)
                inline.TextDecorations = TextDecorations.Underline;
            return inline;
        }

        /// <summary>
        /// The same foreground colour at the given opacity (for values from small samples).
        /// </summary>
        public static T WithForegroundOpacity<T>(this T inline, double opacity) where T : TextElement
        {
            // Reads the current brush back as text (a solid brush gives its colour string) and
            // rebuilds it through ToBrush with the opacity. An element without a foreground starts
            // from the default colour.
            inline.Foreground = (inline.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(opacity);
            return inline;
        }
    }
}
