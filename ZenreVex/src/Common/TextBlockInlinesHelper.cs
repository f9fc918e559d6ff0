/*
 * Provides an attached FormattedText string for TextBlock. Each change wraps the string in a XAML
 * Span, parses it with XamlReader, and replaces the block's inlines with the result, so the string
 * may carry inline markup such as Bold or Run elements.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace ZenreVex.Common
{
    public class TextBlockInlinesHelper
    {
        /// <summary>
        /// AffectsMeasure makes layout measure the block again after each change.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.RegisterAttached("FormattedText", typeof(string), typeof(TextBlockInlinesHelper),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure,
                    FormattedTextUpdated));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFormattedText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(FormattedTextProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFormattedText(DependencyObject textBlock)
        {
            return (string)textBlock.GetValue(FormattedTextProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FormattedTextUpdated(DependencyObject textBlock, DependencyPropertyChangedEventArgs e)
        {
            if (textBlock is TextBlock tb)
            {
                // A null value is treated as empty, which yields an empty Span.
                var value = (string)e.NewValue ?? string.Empty;
                // The default WPF namespace lets bare element names in the text resolve, and
                // xml:space preserve keeps leading, trailing and repeated whitespace; for example
                // "a <Bold>b</Bold>" becomes a Span holding a run of "a " and a Bold.
                value = $"<Span xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">{value}</Span>";

                // Old inlines are cleared before parsing, so markup that makes Load throw leaves
                // the block empty.
                tb.Inlines.Clear();
                using (var reader = XmlReader.Create(new StringReader(value)))
                {
                    var newContent = (Span)XamlReader.Load(reader);

                    tb.Inlines.Add(newContent);
                }
            }
        }
    }
}
