using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The hands of a diagram cell, one HandView each, in a scrollable list. A hand can be dragged
    /// out of the list (into a note, NoteBox takes dropped hands).
    /// </summary>
    public class HandListView : UserControl
    {
        public HandListView(IEnumerable<Hand> hands, string heroName, FilterGroup filterGroup, List<NoteGroup> noteGroups, int filterId)
        {
            NoteGroups = noteGroups;
            FilterId = filterId;

            var list = new StackPanel();
            foreach (var hand in hands)
            {
                var handView = new HandView(hand, heroName, filterGroup);
                handView.MouseMove += OnHandMouseMove;
                list.Children.Add(handView);
            }

            Content = list.PackedIntoDarkScrollViewer(false);
        }

        /// <summary>The player's note groups, for notes made from these hands.</summary>
        public List<NoteGroup> NoteGroups { get; }

        /// <summary>The filter whose diagram the hands come from.</summary>
        public int FilterId { get; }

        private static void OnHandMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            var handView = (HandView)sender;
            DragDrop.DoDragDrop(handView, handView.Hand, DragDropEffects.Copy);
        }
    }
}
