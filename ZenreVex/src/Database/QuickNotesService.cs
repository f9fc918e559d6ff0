/*
 * Adds a short note to a player's notes. The text and, when given, a view of a hand are laid out
 * in a one-paragraph FlowDocument and converted to stored note data. The note is inserted at the
 * front of the player's notes, saved through the shared PlayerNotesProvider, and then announced
 * with a QuickNoteAdded event.
 */
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Database
{
    public class QuickNotesService
    {
        private PlayerNotesProvider playerNotesProvider;

        public QuickNotesService(PlayerNotesProvider playerNotesProvider)
        {
            this.playerNotesProvider = playerNotesProvider;
        }

        public void AddQuickNote(NicknameRoom player, NoteGroup noteGroup, string text, Hand hand)
        {
            var doc = new FlowDocument();
            var paragraph = new Paragraph();
            doc.Blocks.Add(paragraph);
            // Blank or whitespace-only text adds nothing, so a note may hold only the hand, or be
            // empty if hand is null as well.
            if (!string.IsNullOrWhiteSpace(text))
            {
                paragraph.Inlines.Add(new Run(text));
            }
            if (hand != null)
            {
                // A line break separates the text from the hand only when both are present.
                if (!string.IsNullOrWhiteSpace(text))
                {
                    paragraph.Inlines.Add(new LineBreak());
                }

                paragraph.Inlines.Add(new InlineUIContainer(new HandView(hand, player.Nickname)));
            }

            var note = new Note()
            {
                DateWritten = DateTime.Now,
                NoteGroupId = noteGroup.Id,
                NoteGroupName = noteGroup.Title,
                NoteBoxData = new NoteDocumentConverter(player.Nickname).Convert(doc),
            };

            var playerNotes = playerNotesProvider.GetNotes(player);
            // Index 0 keeps the newest note first.
            playerNotes.Notes.Insert(0, note);
            // SaveNotes also publishes PlayerNotesSaved, so that event fires before
            // QuickNoteAdded.
            playerNotesProvider.SaveNotes(playerNotes);

            global::Common.Workflow.EventAggregator.GetEvent<QuickNoteAdded>().Publish(new QuickNoteAddedEventArgs
            {
                NoteGroupId = noteGroup.Id,
                Player = player,
                Note = note
            });
        }
    }
}
