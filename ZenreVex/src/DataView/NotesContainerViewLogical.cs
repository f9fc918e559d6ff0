/*
 * Builds the stat popup's view of one notes container. GetRootView picks the player's notes that
 * belong to the container through NotesHelper.GetNotesToShow, using the container's title and id.
 * It then passes those notes, the player and the shared name width to a new
 * NotesContainerManualView. The constructor only stores its inputs, and all the work happens in
 * GetRootView.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Logical class to display notes container on the stat view
    /// </summary>
    public class NotesContainerViewLogical : FrameworkElementLogical
    {
        private readonly NotesContainer notesContainer;
        private readonly StatisticsViewData statData;
        private readonly StatisticsViewContext context;
        private readonly double unifiedNameLength;

        /// <param name="unifiedNameLength">The width given to the note names, the same in every
        /// container of the popup.</param>
        public NotesContainerViewLogical(NotesContainer notesContainer, StatisticsViewData statData,
            StatisticsViewContext context, double unifiedNameLength)
        {
            this.notesContainer = notesContainer;
            this.statData = statData;
            this.context = context;
            this.unifiedNameLength = unifiedNameLength;
        }

        /// <summary>
        /// Gets the root view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // ToList runs the lazy GetNotesToShow iterator once, so all of its filtering over the
            // notes happens here.
            List<Note> notesToShow;
            // When the stat data has no player notes, the view is still built, with an empty list.
            if (statData.PlayerNotes != null)
                notesToShow = NotesHelper.GetNotesToShow(notesContainer.NoteGroupTitle, notesContainer.Id, statData.PlayerNotes.Notes, context).ToList();
            else
                notesToShow = new List<Note>();

            NotesContainerManualView view = new NotesContainerManualView(notesContainer.NoteGroupTitle, notesContainer.Id,
                                                                         notesToShow, statData.Player,
                                                                         unifiedNameLength, double.PositiveInfinity);

            return view;
        }
    }
}
