using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Controls visibility of the notes marker
    /// </summary>
    public class StatNoteMarkerVisibilityController
    {
        /// <summary>
        /// Attached property. Gets or sets the <see cref="StatNoteMarkerVisibilityController" />
        /// </summary>
        public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty =
            DependencyProperty.RegisterAttached("StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController),
                                                typeof(StatNoteMarkerVisibilityController), new PropertyMetadata(null));


        /// <summary>
        /// Gets the <see cref="StatNoteMarkerVisibilityController"/> for the specified DependencyObject.
        /// </summary>
        /// <param name="obj">DependencyObject where the <see cref="StatNoteMarkerVisibilityController"/> is set.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(DependencyObject obj)
        {
            return (StatNoteMarkerVisibilityController)obj.GetValue(StatNoteMarkerVisibilityControllerProperty);
        }


        /// <summary>
        /// Sets the <see cref="StatNoteMarkerVisibilityController"/> for the specified DependencyObject.
        /// </summary>
        /// <param name="obj">Dependency object where to set the <see cref="StatNoteMarkerVisibilityController"/></param>
        /// <param name="value">StatNoteMarkerVisibilityController to set.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetStatNoteMarkerVisibilityController(DependencyObject obj, StatNoteMarkerVisibilityController value)
        {
            obj.SetValue(StatNoteMarkerVisibilityControllerProperty, value);
        }

        private readonly FrameworkElement view;
        private readonly int filterId;
        private readonly int row;
        private readonly int column;
        private readonly int rowSpan;
        private readonly int columnSpan;
        private readonly NicknameRoom nicknameRoom;
        private readonly StatisticsViewData statData;
        private bool isInitialized;

        private Rectangle noteMarker;

        /// <summary>
        /// Shows a marker on the stat view's grid cell while the player has notes on the filter.
        /// </summary>
        public StatNoteMarkerVisibilityController(FrameworkElement view, StatisticsViewData statData, int filterId,
            int row, int column, int rowSpan, int columnSpan)
        {
            this.view = view;
            this.statData = statData;
            this.filterId = filterId;
            this.row = row;
            this.column = column;
            this.rowSpan = rowSpan;
            this.columnSpan = columnSpan;
            if (statData != null)
                nicknameRoom = statData.Player;
            view.Loaded += OnLoaded;
            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(OnNotesSaved);
        }

        /// <summary>
        /// Called when notes saved.
        /// </summary>
        /// <param name="notesSavedEventArgs">The <see cref="NotesSavedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNotesSaved(NotesSavedEventArgs notesSavedEventArgs)
        {
            // Saves for another filter or another player are ignored, so each controller reacts
            // only to its own cell.
            if (notesSavedEventArgs.FilterId != filterId)
                return;

            if (!Equals(notesSavedEventArgs.Player, nicknameRoom))
                return;

            // The marker is created on the first relevant save if loading found no notes for this
            // filter, so the grid gets at most one marker per controller.
            if (!isInitialized)
                noteMarker = CreateNoteMarker();

            // Visibility is recomputed from all current notes, so deleting the last note for this
            // filter collapses the marker instead of removing it.
            noteMarker.Visibility = statData.PlayerNotes.Notes.Any(HasNoteMarker) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Called when view loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself, so a view that loads again does not add a second
            // marker.
            view.Loaded -= OnLoaded;
            // The null-conditional chain treats missing statistics data or a missing filter list
            // as "no notes", so no marker is created.
            if (statData?.FilterIdsWithNotes?.Contains(filterId) == true)
            {
                noteMarker = CreateNoteMarker();
            }
        }

        /// <summary>
        /// Creates the note marker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rectangle CreateNoteMarker()
        {
            Rectangle noteMarker = new Rectangle
                                   {
                                       Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
                                       Width = 5,
                                       Height = 5,
                                       IsHitTestVisible = false,
                                       VerticalAlignment = VerticalAlignment.Top,
                                       HorizontalAlignment = HorizontalAlignment.Right
                                   };
            // The marker covers the same grid cell span as the stat view and is drawn above it.
            // Being small, top-right aligned and not hit-testable, it does not block clicks on the
            // cell.
            view.FindParent<Grid>().AddChild(noteMarker, row, column, rowSpan, columnSpan, 1);
            // This is set only after the marker is attached, so the save handler's check reflects
            // a real marker in the grid.
            isInitialized = true;

            return noteMarker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasNoteMarker(Note note)
        {
            return note.FilterId == filterId;
        }
    }
}
