using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Class with helper functions for notes
    /// </summary>
    public class NotesHelper
    {
        /// <summary>Creates a note data that contains text and hand to visualize.</summary>
        /// <param name="text">The text to show in the note data.</param>
        /// <param name="hand">Hand object to draw to the note data.</param>
        /// <param name="heroname">The hero name.</param>
        /// <returns>Created note data with given text and hand to visualize.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NoteBoxData CreateNoteBoxData(string text, Hand hand, string heroname)
        {
            // The note content is built as a flow document first so the same converter handles
            // both text-only and hand-bearing notes.
            FlowDocument document = new FlowDocument();

            Paragraph paragraph = new Paragraph();
            document.Blocks.Add(paragraph);

            if (text != null)
                paragraph.Inlines.Add(new Run(text));

            if (hand != null)
            {
                // The line break is added only when text precedes the hand, so a hand-only note
                // does not start with an empty line.
                if (text != null)
                    paragraph.Inlines.Add(new LineBreak());

                HandView handView = new HandView(hand, heroname, null, null, true, true);
                InlineUIContainer container = new InlineUIContainer(handView);
                paragraph.Inlines.Add(container);
            }

            // The converter receives the same hero name as the hand view, so both see the hero the
            // same way.
            NoteDocumentConverter converter = new NoteDocumentConverter(heroname);

            NoteBoxData noteBoxData = converter.Convert(document);
            return noteBoxData;
        }

        /// <summary>
        /// Gets the notes to show.
        /// </summary>
        /// <param name="noteGroupName">Name of the note group.</param>
        /// <param name="noteGroupId">ID of the note group.</param>
        /// <param name="notes">The notes collection.</param>
        /// <param name="context">Context of the statistics view</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Note> GetNotesToShow(string noteGroupName, Guid noteGroupId, List<Note> notes, StatisticsViewContext context)
        {
            // Stays null until a group-name match needs it, so the containers are gathered at most
            // once per enumeration and never for id-only matches.
            List<NotesContainer> noteContainers = null;

            // This is an iterator, so the filtering runs lazily each time the result is
            // enumerated, not when the method is called.
            foreach (Note note in notes)
            {
                // Notes tied to a statistics filter belong to stat cells, not to note groups: they
                // show only in the popup of their stat's cell.
                if (note.FilterId != 0 && note.FilterId != context.NotesFilterId)
                    continue;

                if (note.NoteGroupId == noteGroupId)
                {
                    yield return note;
                }
                else if (note.NoteGroupName == noteGroupName && !context.IsEditorsPreview)
                {
                    // A note matched only by group name is shown when no container in the popup or
                    // HUD profile has the note's group id. A missing HUD profile counts as an empty
                    // list.
                    if (noteContainers == null)
                        noteContainers = context.PopupProfile.Popup.GetAllNotesContainers().Union(context.HudProfile?.Popup.GetAllNotesContainers() ?? new List<NotesContainer>()).ToList();

                    if (noteContainers.All(x => x.Id != note.NoteGroupId))
                        yield return note;
                }
            }
        }
    }
}
