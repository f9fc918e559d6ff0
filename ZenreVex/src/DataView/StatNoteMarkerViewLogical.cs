/*
 * Builds a small 5 by 5 marker rectangle for one player's stat and keeps its visibility in step
 * with saved notes. Each NotesOnStatSaved event for the same filter and player shows the marker
 * when any saved note carries this filter id, and collapses it otherwise.
 */
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class StatNoteMarkerViewLogical : FrameworkElementLogical
    {
        private NicknameRoom player;

        public NicknameRoom Player
        {
            get { return player; }
            set { player = value; }
        }

        public int FilterId;

        public override FrameworkElement GetRootView()
        {
            var rect = new Rectangle()
            {
                Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
                Width = 5,
                Height = 5,
                IsHitTestVisible = false
            };
            
            SetProperties(rect);

            // Each call to GetRootView makes its own rectangle and its own subscription. The
            // handler captures that rectangle, so later saves update the view returned here.
            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(x =>
            {
                if (x.FilterId == FilterId && Equals(x.Player, Player))
                {
                    rect.Visibility = x.PlayerNotes.Notes.Any(a => a.FilterId == FilterId)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }
            });

            return rect;
        }

    }
}
