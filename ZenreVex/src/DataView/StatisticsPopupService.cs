using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the main popup of a player's statistics: the entry point of the players list, the
    /// popup editor's preview and the HUD's stat popups (a click on them). The window is built as
    /// the range report builds its popup: MainPopupLogical in a PopupWindowLogical.
    /// </summary>
    public static class StatisticsPopupService
    {
        public static Window ShowMainPopup(string nickname, Rooms room, GameTypeOption gameTypeOption = null,
            StatisticsViewContext statisticsViewContext = null, PlayersStatisticsData psd = null, Hand currentHand = null)
        {
            var player = nickname.ToNicknameRoom(room);
            psd = psd ?? Workflow.Get<PsdCache>().GetPsd(player);
            if (psd == null)
                return null;
            gameTypeOption = gameTypeOption ?? psd.GetMajorGameType(true) ?? psd.GetMajorGameType(false);
            if (gameTypeOption == null)
                return null;

            var context = (statisticsViewContext ?? new StatisticsViewContext()).Clone();
            context.IsMainPopup = true;
            context.IsHud = false;
            // The editor's preview brings its own profile; otherwise the game type's popup profile, as the HUD takes it.
            var popupProfile = statisticsViewContext?.PopupProfile ??
                               Workflow.Get<IProfileForGametypeProvider>().GetPopupProfile(gameTypeOption.GameType);
            if (popupProfile == null)
                return null;
            context.PopupProfile = popupProfile;

            var playerNotes = Workflow.Get<PlayerNotesProvider>().GetNotes(player);
            var data = new StatisticsViewData
            {
                Nickname = nickname,
                Player = player,
                GameTypeOption = gameTypeOption,
                GameTypeStatData = psd.GetGameTypeStatData(gameTypeOption.Id),
                PlayerNotes = playerNotes,
                CurrentHand = currentHand,
                FilterIdsWithNotes = playerNotes.Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId).ToHashSet()
            };

            var logical = new MainPopupLogical(data, context, popupProfile);
            var popupWindowVm = new PopupWindowLogical(logical) { PinOnMoved = true };
            var view = ((Window)popupWindowVm.GetRootView()).ToForceGCOnClosed(GCHelper.CollectAndLog);
            popupWindowVm.RootView = view;
            ManualTreeHelper.SetLogicalView(view, popupWindowVm);
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(view, -50d, -75d);
            PopupHelper.SetIsMainPopup(view, true);
            SaveNotesInWindowHelper.SetEnabled(view, true);
            SaveNotesInWindowHelper.SetInstance(view, new SaveNotesInWindowHelper(view));
            SaveNotesInWindowHelper.SetPlayer(view, player);
            ManualPopupHelper.InitializePopup(view, popupWindowVm, logical, 0);
            // Over the pages: the player's colour marker and a quick note (of the popup's note groups, with the hand).
            var pages = (UIElement)view.Content;
            view.Content = null;
            var markerAndNote = new PlayerMarkerNoteView { DataContext = new PlayerMarkerNoteViewModel(player, context.NoteGroups, currentHand), Margin = new Thickness(20, 20, 20, 0) };
            DockPanel.SetDock(markerAndNote, Dock.Top);
            view.Content = new DockPanel { Children = { markerAndNote, pages } };
            view.Topmost = true;
            view.Show();
            return view;
        }

        /// <summary>
        /// A click (not a drag) on the window opens the player's main popup.
        /// </summary>
        public static T ToOpenMainPopupOnClickWithoutMove<T>(this T window, NicknameRoom player, GameTypeOption gameTypeOption,
            StatisticsViewContext context, Hand currentHand) where T : Window
        {
            Point pressed = default(Point);
            window.PreviewMouseLeftButtonDown += (s, e) => pressed = MousePositionProvider.GetMousePositionOnScreen();
            window.PreviewMouseLeftButtonUp += (s, e) =>
            {
                var released = MousePositionProvider.GetMousePositionOnScreen();
                // A click into a note box places the caret there, to write the note.
                if (pressed == released && !(e.OriginalSource is NoteBox) && (e.OriginalSource as DependencyObject)?.FindParent<NoteBox>() == null)
                    ShowMainPopup(player.Nickname, player.Room, gameTypeOption, context, null, currentHand);
            };
            return window;
        }
    }
}
