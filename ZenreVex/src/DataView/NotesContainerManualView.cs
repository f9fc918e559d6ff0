using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A notes container on a popup: the note group's title and the player's notes of the group,
    /// newest first, each in a note box (text and hands) that the user can edit, then an empty box
    /// for a new note of the group. Each box's Tag is its note (SaveNotesInWindowHelper saves it).
    /// </summary>
    public class NotesContainerManualView : ContentControl
    {
        public string NoteGroupTitle { get; private set; }
        public Guid NoteGroupId { get; private set; }
        public NicknameRoom Player { get; private set; }

        /// <param name="nameWidth">The width of the group's title (the same in all containers of a
        /// popup, so their notes line up); NaN for the title's own width.</param>
        public NotesContainerManualView(string noteGroupTitle, Guid noteGroupId, List<Note> notes, NicknameRoom player,
            double nameWidth, double maxHeight)
        {
            NoteGroupTitle = noteGroupTitle;
            NoteGroupId = noteGroupId;
            Player = player;
            MaxHeight = maxHeight;

            var panel = new DockPanel();
            var title = new TextBlock { Text = noteGroupTitle, Width = nameWidth, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 4, 0) };
            DockPanel.SetDock(title, Dock.Left);
            panel.Children.Add(title);

            var list = new StackPanel();
            var converter = new NoteDocumentConverter(player.Nickname);
            foreach (var note in notes)
            {
                var box = new NoteBox { Heroname = player.Nickname, BorderThickness = new Thickness(0), Tag = note };
                box.SetDocument(converter.Convert(note.NoteBoxData));
                list.Children.Add(box);
            }
            list.Children.Add(new NoteBox { Heroname = player.Nickname, Tag = new Note { NoteGroupId = noteGroupId, NoteGroupName = noteGroupTitle } });
            panel.Children.Add(new ScrollViewer { Content = list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;
        }
    }
}
