/*
 * Builds the popup windows opened from stat table cells. GetFilterStatPopupWindow resolves a
 * cell's entity id to a filter and wraps a preflop or postflop stat view, with the filter's
 * description, in a window that can be moved, pinned and closed by mouse. GetAssignedPopupWindow
 * resolves an id to a popup profile or a single stat page, builds its view tree, and tags the
 * window with the player and filter id used for saving notes. AssignPopupOnClick attaches a
 * left-click handler that builds and shows that assigned popup unless HUD popups are disabled.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public static class StatsTableCellPopupHelper
    {
        public static Window GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            // Cloning first keeps the IsStatsPopup flag out of the caller's context. The clone is
            // also what the main popup receives when the window is clicked without moving.
            context = context.Clone();
            context.IsStatsPopup = true;

            // No window is made for a cell without stat data, or for one whose entity id resolves
            // to no filter.
            if (data.StatData == null)
                return null;

            var filter = statCellContent.EntityId.GetFilter();

            if (filter == null)
                return null;

            // The two branches differ only in the stat view placed inside. The 8-pixel margin
            // around the view inside the scroll viewer is offset by the -8 margin on the scroll
            // viewer itself.
            if (filter.IsPreflopFilter())
            {
                return new PopupWithDescriptionWindow(
                        new PreflopStatPopupView(statCellContent.EntityId, data, context)
                            .WithMargin(8, 8, 8, 8)
                            .PackedIntoDarkScrollViewer(false)
                            .WithMargin(-8, -8, -8, -8),
                        filter.GetDescriptionView())
                    .ReduceHeightToFitWorkingArea()
                    .ToMoveWindowByLeftMouse(true)
                    .ToPinOnMoved(true)
                    .ToPinOnRightClick(true)
                    .ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
                    .ToCloseOnLeftClick(true, null);
            }
            else
            {
                return new PopupWithDescriptionWindow(
                        new PostflopStatPopupView(statCellContent.EntityId, data, context)
                            .WithMargin(8, 8, 8, 8)
                            .PackedIntoDarkScrollViewer(false)
                            .WithMargin(-8, -8, -8, -8),
                        filter?.GetDescriptionView())
                    .ReduceHeightToFitWorkingArea()
                    .ToMoveWindowByLeftMouse(true)
                    .ToPinOnMoved(true)
                    .ToPinOnRightClick(true)
                    .ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
                    .ToCloseOnLeftClick(true, null);
            }
        }

        /// <summary>
        /// Looks the id up first as a popup profile, then as a stat page inside any profile's
        /// popup, and returns null if neither matches. filterId is the stat whose cell opens the
        /// popup (0 for none): its notes show in the popup, and notes written there are on it.
        /// </summary>
        public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data, StatisticsViewContext context, int filterId = 0)
        {
            // Unlike GetFilterStatPopupWindow, this writes to the caller's context directly, so
            // NotesFilterId stays set on it after the call.
            context.NotesFilterId = filterId;
            var popupProfile = popupOnHoverId.GetEntity<PopupProfile>();
            PopupViewLogical popupModel = null;

            if (popupProfile?.Popup != null)
            {
                popupModel = new PopupViewLogical(popupProfile.Popup, data, context);
            }
            else
            {
                // The fallback scans every profile's stat pages, skipping profiles without a
                // popup, and takes the first page whose id matches. That page is then wrapped
                // alone in a new Popup.
                var statPage = Workflow.Get<Repository<PopupProfile>>().ListObjects
                    .SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>())
                    .FirstOrDefault(x => x.Id == popupOnHoverId);

                if (statPage != null)
                {
                    popupModel = new PopupViewLogical(new Popup(new[] { statPage }), data, context);
                }
            }

            if (popupModel == null)
                return null;

            var popup = new PopupWindow(0, 0)
                .ToMoveWindowByLeftMouse(true)
                .ToPinOnMouseClick(true);

            var logical = new BorderLogical(popupModel);
            var rootView = logical.GetRootView();

            // The logical object and its root view are linked in both directions, and
            // InitializePopup then receives the view, the logical object and the popup model.
            ManualTreeHelper.SetLogicalView(rootView, logical);
            logical.RootView = rootView;

            popup.Content = rootView;

            ManualPopupHelper.InitializePopup(rootView, logical, popupModel, 0);

            // The window carries its own SaveNotesInWindowHelper instance, plus the player and
            // filter id that the helper reads.
            SaveNotesInWindowHelper.SetEnabled(popup, true);
            SaveNotesInWindowHelper.SetInstance(popup, new SaveNotesInWindowHelper(popup));
            SaveNotesInWindowHelper.SetPlayer(popup, data.Player);
            SaveNotesInWindowHelper.SetFilterId(popup, filterId);

            return popup.ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
                    .ToCloseOnRightClick(true, null)
                    .ToCloseOnLeftClick(true, null);
        }

        public static void AssignPopupOnClick(FrameworkElement el, int assignedPopupId, StatisticsViewData data, StatisticsViewContext context, int filterId = 0)
        {
            el.MouseLeftButtonDown += (s, e) =>
            {
                // The check runs at click time, so turning HUD popups off affects cells that
                // already have this handler.
                if (context.IsHud && HudManager.IsPopupsDisabled)
                    return;

                var popupWindow = GetAssignedPopupWindow(assignedPopupId, data, context, filterId);
                if (popupWindow != null)
                {
                    // The click path overrides settings made by GetAssignedPopupWindow. It turns
                    // off pinning on click and on move, and adds moving with the right mouse
                    // button.
                    popupWindow
                        .ToPinOnMouseClick(false)
                        .ToPinOnMoved(false)
                        .ToMoveByRightMouse(true)
                        .ToMoveWindowByLeftMouse(true)
                        .ToCloseOnRightClick(true, null)
                        .ToCloseOnLeftClick(true, null);
                    popupWindow.Show();
                    // The event is marked handled only when a window opens, which keeps that click
                    // from bubbling to parent elements. When no popup resolves, the click passes
                    // on.
                    e.Handled = true;
                }
            };
        }
    }
}
