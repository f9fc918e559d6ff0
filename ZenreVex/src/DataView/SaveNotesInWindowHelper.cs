/*
 * Saves a window's edited note boxes when it closes. The attached properties Enabled, Player and
 * FilterId are read from the window at closing time, and Instance can hold a helper on an element.
 * On closing, the logical tree is walked for dirty NoteBoxes. Each box's note, taken from its Tag,
 * replaces the note with the same Id in the player's notes, is added at the front with a date and
 * filter id if new, or is dropped if the box is empty. The notes are then saved, the boxes marked
 * clean and NotesOnStatSaved published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Saves the player's notes when a popup window with note boxes closes: enabled on the window with its player (and
    /// the stat whose popup it is, FilterId), an instance watches the window; the note boxes changed in it (IsDirty)
    /// are written into their notes (NotesContainerManualView), a new one on the stat, an emptied one removed, and the
    /// player's notes saved and announced with the stat (NotesOnStatSaved).
    /// </summary>
    public class SaveNotesInWindowHelper
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached(
            "Instance", typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
            "Player", typeof(NicknameRoom), typeof(SaveNotesInWindowHelper), new PropertyMetadata(default(NicknameRoom)));

        public static readonly DependencyProperty FilterIdProperty = DependencyProperty.RegisterAttached(
            "FilterId", typeof(int), typeof(SaveNotesInWindowHelper), new PropertyMetadata(0));

        /// <summary>
        /// The window whose Closing event triggers the save; the attached values are read from it,
        /// not from the note boxes.
        /// </summary>
        private readonly Window _window;

        public SaveNotesInWindowHelper(Window window)
        {
            _window = window;
            // The save runs on Closing, while the window's logical tree and its boxes still exist.
            _window.Closing += (s, e) => SaveIfChanged();
        }

        public static void SetEnabled(DependencyObject element, bool value)
        {
            element.SetValue(EnabledProperty, value);
        }

        public static bool GetEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(EnabledProperty);
        }

        public static void SetInstance(DependencyObject element, SaveNotesInWindowHelper value)
        {
            element.SetValue(InstanceProperty, value);
        }

        public static SaveNotesInWindowHelper GetInstance(DependencyObject element)
        {
            return (SaveNotesInWindowHelper)element.GetValue(InstanceProperty);
        }

        public static void SetPlayer(DependencyObject element, NicknameRoom value)
        {
            element.SetValue(PlayerProperty, value);
        }

        public static NicknameRoom GetPlayer(DependencyObject element)
        {
            return (NicknameRoom)element.GetValue(PlayerProperty);
        }

        public static void SetFilterId(DependencyObject element, int value)
        {
            element.SetValue(FilterIdProperty, value);
        }

        public static int GetFilterId(DependencyObject element)
        {
            return (int)element.GetValue(FilterIdProperty);
        }

        /// <summary>
        /// Depth first through the logical tree, yielding each box before its descendants and still
        /// searching inside a NoteBox. Elements present only in the visual tree, such as template
        /// parts, are not found.
        /// </summary>
        private static IEnumerable<NoteBox> GetNoteBoxes(DependencyObject element)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                if (child is NoteBox box)
                    yield return box;
                foreach (var inner in GetNoteBoxes(child))
                    yield return inner;
            }
        }

        private void SaveIfChanged()
        {
            // A window without Enabled set never saves, even with dirty boxes.
            if (!GetEnabled(_window))
                return;

            // Collected into a list first, so the notes are only loaded and saved when at least
            // one box changed.
            var dirty = GetNoteBoxes(_window).Where(x => x.IsDirty).ToList();
            if (dirty.Count == 0)
                return;

            var player = GetPlayer(_window);
            var filterId = GetFilterId(_window);
            var provider = Workflow.Get<PlayerNotesProvider>();
            var notes = provider.GetNotes(player);
            var converter = new NoteDocumentConverter(player.Nickname);
            foreach (var box in dirty)
            {
                // Found by id: the notes may have been read again since the popup showed them.
                var note = (Note)box.Tag;
                // Example: a note whose Id is at index 2 is removed and later put back at index 2
                // with its new content. An Id that is not found gives -1, and Math.Max places the
                // new note at index 0.
                var index = notes.Notes.FindIndex(x => x.Id == note.Id);
                if (index >= 0)
                    notes.Notes.RemoveAt(index);
                // For an emptied box the old note stays removed and nothing is inserted, which
                // deletes it.
                if (box.GetIsEmpty())
                    continue;
                note.NoteBoxData = converter.Convert(box.Document);
                // Only new notes get the write date and the stat's filter id; existing notes keep
                // theirs.
                if (index < 0)
                {
                    note.DateWritten = DateTime.Now;
                    note.FilterId = filterId;
                }
                notes.Notes.Insert(Math.Max(index, 0), note);
            }
            // Saved once after all boxes are handled. The boxes are marked clean only afterwards,
            // so if SaveNotes throws they stay dirty.
            provider.SaveNotes(notes);
            dirty.ForEach(x => x.IsDirty = false);

            // Published after the save, carrying the player, the stat's filter id and the notes
            // just saved.
            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Publish(new NotesSavedEventArgs { Player = player, FilterId = filterId, PlayerNotes = notes });
        }
    }
}
