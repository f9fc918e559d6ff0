/*
 * Decides whether a rich text document holds anything visible.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace ZenreVex.Common
{
	public static class FlowDocumentExtensions
	{
		/// <summary>
		/// Determine if document contains any text
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsEmpty(this FlowDocument doc, int maxSymbolsToBeEmpty = 2)
		{
			// Only paragraphs are inspected. A paragraph counts as content when it holds an
			// embedded UI element or a run with non-whitespace text.
			foreach (var paragraph in doc.Blocks.OfType<Paragraph>())
			{
				if (paragraph.Inlines.OfType<InlineUIContainer>().Any())
				{
					return false;
				}

				if (paragraph.Inlines.OfType<Run>().Any(x => !string.IsNullOrWhiteSpace(x.Text)))
				{
					return false;
				}
			}

			return true;
		}
	}
}
