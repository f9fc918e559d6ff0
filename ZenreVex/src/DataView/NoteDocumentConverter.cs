/*
 * Converts note data to a flow document and back. Saved data holds the document's XAML without its
 * hands, plus each hand's raw text and the symbol offset where it stood. Loading parses the XAML,
 * then reparses each hand and puts a view back at its offset; if parsing or processing throws, the
 * hand's raw text goes in a text block instead. Saving records each hand's offset, removes the
 * hand containers from the given document (changing it), and writes the rest as XAML. The text
 * block keeps its NotedHand in Tag, so unparsed hands survive the next save.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Markup;

namespace ZenreVex.DataView
{
    public class NoteDocumentConverter : IConverter<NoteBoxData, FlowDocument>, IConverter<FlowDocument, NoteBoxData>
    {
        private readonly string heroname;

        /// <param name="heroname">The hero of the hands in the notes (their views mark the hero).</param>
        public NoteDocumentConverter(string heroname)
        {
            this.heroname = heroname;
        }

        public FlowDocument Convert(NoteBoxData data)
        {
            if (data == null)
            {
                return new FlowDocument();
            }

            // Hands are reinserted in saved order, which is document order. Each earlier hand is
            // back in place before a later offset is resolved, as it was when the offsets were
            // recorded.
            var doc = (FlowDocument)XamlReader.Parse(data.DocumentsXaml);

            foreach (var notedHand in data.NotedHands)
            {
                // Only parse and processing failures fall back to raw text; any other exception
                // propagates.
                try
                {
                    var hh = notedHand.Hh.GetStrokes();
                    var hand = ParseManager.ParseHand(hh, notedHand.Hh, null, false);
                    hand.Process(null);
                    AddParsedHandToNoteDocument(doc, notedHand.OffsetIndex, hand);
                }
                catch (HandProcessingException)
                {
                    AddUnparsedHandToNoteDocument(doc, notedHand);
                }
                catch (HandParsingException)
                {
                    AddUnparsedHandToNoteDocument(doc, notedHand);
                }
            }

            return doc;
        }

        public NoteBoxData Convert(FlowDocument doc)
        {
            var inlines = new System.Collections.Generic.List<System.Tuple<Paragraph, Inline>>();
            var data = new NoteBoxData();

            foreach (var par in doc.Blocks.OfType<Paragraph>())
            {
                foreach (var inline in par.Inlines.OfType<InlineUIContainer>())
                {
                    // A hand view, or the text of a hand that did not parse, stands for a noted hand.
                    var hh = (inline.Child as HandView)?.Hand.HH ?? ((inline.Child as System.Windows.Controls.TextBlock)?.Tag as NotedHand)?.Hh;
                    // The offset counts symbols from the document start while all earlier hands
                    // are still present.
                    if (hh != null)
                    {
                        data.NotedHands.Add(new NotedHand
                        {
                            Hh = hh,
                            OffsetIndex = doc.ContentStart.GetOffsetToPosition(inline.ContentStart)
                        });

                        inlines.Add(new System.Tuple<Paragraph, Inline>(par, inline));
                    }
                }
            }

            // Removal waits until the enumeration ends, because removing from Inlines inside the
            // loop would change the collection being enumerated.
            foreach (var tuple in inlines)
            {
                tuple.Item1.Inlines.Remove(tuple.Item2);
            }

            // The hand containers are gone by this point, so the XAML holds only text; the hands
            // are stored in NotedHands.
            data.DocumentsXaml = XamlWriter.Save(doc);
            return data;
        }

        private void AddParsedHandToNoteDocument(FlowDocument doc, int offsetIndex, Hand hand)
        {
            HandView handView = new HandView(hand, heroname, null, null, true, true);
            AddToNoteDocument(doc, offsetIndex, new InlineUIContainer(handView));
        }

        /// <summary>The text of a hand that did not parse stands in its place, so saving the note keeps it.</summary>
        private void AddUnparsedHandToNoteDocument(FlowDocument doc, NotedHand notedHand)
        {
            AddToNoteDocument(doc, notedHand.OffsetIndex, new InlineUIContainer(new System.Windows.Controls.TextBlock { Text = notedHand.Hh, Tag = notedHand }));
        }

        private void AddToNoteDocument(FlowDocument doc, int offsetIndex, InlineUIContainer container)
        {
            // An offset past the end of the content gives null, so the container lands in the
            // first paragraph.
            var pointer = doc.ContentStart.GetPositionAtOffset(offsetIndex);
            // Inside an inline, the container goes after that inline. Directly in a paragraph, it
            // is appended to that paragraph. Otherwise it is appended to the first paragraph,
            // which is created if missing.
            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline par)
            {
                pointer.Paragraph.Inlines.InsertAfter(par, container);
            }
            else if (pointer != null && pointer.Paragraph != null && !(pointer.Parent is Inline))
            {
                pointer.Paragraph.Inlines.Add(container);
            }
            else
            {
                GetRootPar(doc).Inlines.Add(container);
            }
        }

        private Paragraph GetRootPar(FlowDocument doc)
        {
            var par = doc.Blocks.OfType<Paragraph>().FirstOrDefault();
            if (par == null)
            {
                par = new Paragraph();
                doc.Blocks.Add(par);
            }

            return par;
        }
    }
}
