/*
 * The constructor makes one StatPageItemViewLogical for each pair of player and stat page item,
 * placed at the seat's delta position plus the item's own bounds, and adds the menu last. Update
 * keeps the same items and only gives them the new hand and visibility, and OnTableSizeChanged
 * only moves them. _hudData is shared state: IsShown, GetDeltaParams and GetPlayerData read it, so
 * it must be replaced before they run. A subscription to item drags on other tables moves matching
 * items here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUD of one table as a logical tree: a grid of the HUD area (the table's client area and the gaps) holding,
    /// for each player of the hand, the stat page items of the HUD profile at the player's seat, and the HUD menu.
    /// Each item is shown when its display options hit the player at this moment of the hand: at the hand's start
    /// its start options, later its initial and dynamic options (the filters the player hit, the street, ...).
    /// </summary>
    public class HudViewLogical : GridLogical
    {
        /// <summary>
        /// Not readonly, because Update replaces it.
        /// </summary>
        private HudData _hudData;
        /// <summary>
        /// Positions are computed against this size; OnTableSizeChanged replaces it before placing
        /// items again.
        /// </summary>
        private Size _tableSize;
        private readonly TableHudManager _tableHudManager;
        private readonly StatisticsViewContext _context;
        /// <summary>
        /// One entry per player per item: with 6 players and 10 items, 60 entries.
        /// </summary>
        private readonly List<StatPageItemViewLogical> _items = new List<StatPageItemViewLogical>();
        private readonly HudMenuLogical _menu;

        public HudViewLogical(HudData hudData, Size hudSize, Size tableSize, TableHudManager tableHudManager)
        {
            _hudData = hudData;
            _tableSize = tableSize;
            _tableHudManager = tableHudManager;
            Width = hudSize.Width;
            Height = hudSize.Height;

            // One context is shared by every item and carries the profile and hero to them.
            _context = new StatisticsViewContext
            {
                TableHudManager = tableHudManager,
                IsHud = true,
                HudProfile = hudData.HudProfile,
                PopupProfile = hudData.MainPopupProfile,
                IsEditorsPreview = hudData.IsEditorsPreview,
                IsReplayer = hudData.HandSource == HandSources.Replayer,
                ISwitchProfileDialogObserver = tableHudManager,
                PlayerOnPrefferedSeat = hudData.PlayerOnPrefferedSeat,
                HeroName = hudData.Hand.Heroname
            };

            var hand = hudData.Hand;
            // A null profile or popup gives no items, so the HUD shows only the menu.
            var items = hudData.HudProfile?.Popup?.StatPages.SelectMany(x => x.Items).ToList() ?? new List<StatPageItem>();
            foreach (var player in hand.Players)
            {
                // Read once per player; every item of that player receives this same object.
                var data = GetPlayerData(hand, player);
                foreach (var item in items)
                {
                    // The key is the seat and the item's id in its page, so each seat keeps its
                    // own offset per element.
                    var pars = GetDeltaParams(player.SeatNmb, item.IdInPage);
                    var logical = new StatPageItemViewLogical(item, pars, data, _context, GetPosition(pars, item));
                    logical.IsShown = IsShown(item, player, data);
                    _items.Add(logical);
                    Children.Add(logical);
                }
            }

            // The menu is keyed by seat 0 and Guid.Empty, apart from every item's key.
            _menu = new HudMenuLogical
            {
                GameType = hudData.GameTypeOption,
                HudProfileId = hudData.HudProfile?.Id ?? 0,
                ISwitchProfileDialogObserver = tableHudManager,
                HudDeltaParams = GetDeltaParams(0, Guid.Empty),
                TableHwnd = hudData.TableHwnd,
                IsReplayer = hudData.HandSource == HandSources.Replayer,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            // Runs after the initializer because the position depends on the menu's
            // HudDeltaParams.
            SetMenuPosition();
            Children.Add(_menu);

            // On the UI thread, because the handler changes the margins of views.
            Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMoved, ThreadOption.UIThread);
        }

        /// <summary>
        /// A new moment of the same hand: the items take the new data and show or hide by it.
        /// </summary>
        public void Update(HudData hudData)
        {
            _hudData = hudData;
            foreach (var item in _items)
            {
                // Items of a player not in the new hand keep their old data and visibility.
                var player = hudData.Hand.GetPlayer(item.Data.Nickname);
                if (player == null)
                    continue;
                // A clone, because the constructor gave all of a player's items one shared object;
                // setting CurrentHand on it in place would change it for every sibling item as
                // well.
                item.Data = item.Data.Clone();
                item.Data.CurrentHand = hudData.Hand;
                item.IsShown = IsShown(item.Item, player, item.Data);
                item.RequiresUpdate = true;
            }
        }

        /// <summary>
        /// The table window got a new size: the items are placed again.
        /// </summary>
        public void OnTableSizeChanged(Size tableSize)
        {
            _tableSize = tableSize;
            foreach (var item in _items)
            {
                var position = GetPosition(item.DeltaParams, item.Item);
                item.Margin = new Thickness(position.X, position.Y, 0, 0);
                // An item whose view is not made yet gets only the logical margin.
                if (item.RootView != null)
                    item.RootView.Margin = item.Margin;
            }
            SetMenuPosition();
            if (_menu.RootView != null)
                _menu.RootView.Margin = _menu.Margin;
        }

        private void SetMenuPosition()
        {
            // The menu sits at its delta position itself, with no item bounds added.
            var position = HudDeltaHelper.GetPosition(_menu.HudDeltaParams, _tableSize, GetGap());
            _menu.Margin = new Thickness(position.X, position.Y, 0, 0);
        }

        private StatisticsViewData GetPlayerData(Hand hand, PlayerInHand player)
        {
            // Stats and notes are looked up by nickname together with room.
            var nicknameRoom = player.Nickname.ToNicknameRoom(hand.Room);
            var psd = Workflow.Get<PsdCache>().GetPsd(nicknameRoom);
            var notes = Workflow.Get<PlayerNotesProvider>().GetNotes(nicknameRoom);
            return new StatisticsViewData
            {
                Nickname = player.Nickname,
                Player = nicknameRoom,
                GameTypeOption = _hudData.GameTypeOption,
                GameTypeStatData = _hudData.GameTypeOption == null ? null : psd?.GetGameTypeStatData(_hudData.GameTypeOption.Id),
                PlayerNotes = notes,
                CurrentHand = hand,
                FilterIdsWithNotes = notes?.Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId).ToHashSet()
            };
        }

        private bool IsShown(StatPageItem item, PlayerInHand player, StatisticsViewData data)
        {
            var options = item.DisplayOptions;
            // An item without display options is always shown.
            if (options == null)
                return true;

            var hand = _hudData.Hand;
            var hero = _hudData.PlayerOnPrefferedSeat;
            var handsCount = data.GameTypeStatData?.HandsCount ?? 0;
            bool isReg;
            // Only a nickname held in the dictionary with true counts as a regular; a nickname
            // missing from it counts as a fish.
            var isFish = !(hand.DicNickname_IsReg.TryGetValue(player.Nickname, out isReg) && isReg);

            // At the hand's start only the start options are checked; later both the initial and
            // the dynamic options must hit, and dynamicData is null for a player without an entry.
            if (_hudData.IsInitialHandState)
                return DisplayOptionsHelper.HitsOnHandStart(hand, player, hero, options, handsCount, isFish, data.GameTypeStatData, 0);

            var dynamicData = _hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname);
            return DisplayOptionsHelper.HitsInitialOptions(hand, player, hero, options, handsCount, isFish, data.GameTypeStatData, 0)
                   && DisplayOptionsHelper.HitsDynamicOptions(options, dynamicData);
        }

        private HudDeltaParams GetDeltaParams(int seatNmb, Guid elementGuid)
        {
            var hand = _hudData.Hand;
            // The replayer flag is part of the key, so replayer offsets are kept apart from those
            // of live tables.
            return new HudDeltaParams(hand.Room, hand.TableSize, _hudData.GameType, seatNmb, elementGuid, _hudData.HandSource == HandSources.Replayer);
        }

        private Point GetPosition(HudDeltaParams pars, StatPageItem item)
        {
            var seat = HudDeltaHelper.GetPosition(pars, _tableSize, GetGap());
            // Example: the seat at (120, 40) and item bounds at (10, 5) give (130, 45).
            return new Point(seat.X + item.Bounds.X, seat.Y + item.Bounds.Y);
        }

        private static Size GetGap()
        {
            // Read from the config on every call, so a changed gap applies at the next placement.
            return new Size(ConfigHudGeneral.I.HudAreaGapX, ConfigHudGeneral.I.HudAreaGapY);
        }

        /// <summary>
        /// An item dragged on another table moves the same item (same element, seat, room, game and table size) here.
        /// </summary>
        private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs args)
        {
            if (RootView == null || ReferenceEquals(args.StatPageItemViewLogical, null))
                return;

            var grid = RootView as Grid;
            foreach (var item in _items)
            {
                // Skips the dragged item itself, items without a view, and items whose key
                // differs.
                if (ReferenceEquals(item, args.StatPageItemViewLogical) || item.RootView == null || !item.DeltaParams.Equals(args.StatPageItemViewLogical.DeltaParams))
                    continue;
                // With synchronisation off, replayer items and live-table items do not follow each
                // other.
                if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && item.DeltaParams.IsReplayer != args.StatPageItemViewLogical.DeltaParams.IsReplayer)
                    continue;
                // The delta is a fraction of the grid's size: X 0.05 on an 800-wide grid shifts by
                // 40; the logical margin is then copied back from the view.
                item.RootView.ShiftMargin(grid.ActualWidth * args.Delta.X, grid.ActualHeight * args.Delta.Y);
                item.Margin = item.RootView.Margin;
            }
        }
    }
}
