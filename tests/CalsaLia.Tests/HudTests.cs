using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The live HUD's logic: a helper program's messages to a processed hand and its HUD data, table titles, the
    /// hero's name, display options by the filters a player hit, and the pack check of locked filters.
    /// </summary>
    [Collection("ModelStore")]
    public class HudTests : TempStoreTest
    {
        private const int RaiseId = 7;
        private const char U = '\x1F', R = '\x1E', G = '\x1D';

        public HudTests()
        {
            var filters = new Repository<Filter>();
            var raise = new Filter { Id = RaiseId };
            raise.Streets.Add(new StreetFilterOptions { Street = Streets.Preflop, Actions = { new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true } } });
            filters.ListObjects.Add(raise);
            Workflow.RegisterInstance(filters);

            // The HUD shows one item, only for players who hit the raise filter.
            var options = new DisplayOptions();
            options.FiltersToHit.Add(RaiseId);
            var page = new StatPage { Items = { new StatPageItem { DisplayOptions = options } } };
            var hudProfiles = new Repository<HudProfile>();
            hudProfiles.ListObjects.Add(new HudProfile { Id = 1, Popup = new Popup(new[] { page }) });
            Workflow.RegisterInstance(hudProfiles);
            Workflow.RegisterInstance(new Repository<PopupProfile>());
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance(new HudProfileProxyProvider());
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
            HudDataHelper.ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        public override void Dispose()
        {
            ConfigRooms.I.Heronames.Remove(Rooms.IPoker);
            ConfigRooms.I.Heronames.Remove(Rooms.Pacific);
            base.Dispose();
        }

        private static string Seat(int index, string nickname, string stack, int position)
        {
            return string.Join(G, index.ToString(), nickname, stack, position.ToString(), "1");
        }

        [Fact]
        public void MessagesOfOneHandGiveTheLiveHandAndItsHudData()
        {
            ConfigRooms.I.SetHeroname(Rooms.IPoker, "Hero");
            var receiver = new DynamicMessagesReceiver(null);
            const long game = 900001;
            // Seats: Hero on the button, Alice small blind, Bob big blind (position bits BB=0, SB=1, BTN=2).
            var messages = new[]
            {
                string.Join(U, "StartHand", game.ToString(), "4242", "0.01", "0.02", "0", "6",
                    string.Join(R, Seat(0, "Hero", "2.00", 2), Seat(1, "Alice", "1.50", 1), Seat(2, "Bob", "2.40", 0), "3" + G + "Carl")),
                string.Join(U, "Action", game.ToString(), "Hero", "4", "0.06"),
                string.Join(U, "Action", game.ToString(), "Alice", "1", ""),
                string.Join(U, "Action", game.ToString(), "Bob", "2", "0.04"),
                string.Join(U, "Deal", game.ToString(), "1", "AsKd7c"),
            };
            DynamicMessagesSequence sequence = null;
            foreach (var message in messages)
                sequence = receiver.OnMessage(message, SideSoftware.IPokerTools);
            Assert.Equal(5, sequence.Messages.Count);
            Assert.Equal(5, sequence.IndexOnTable);
            // An action of a hand whose start never came is no sequence.
            Assert.Null(receiver.OnMessage(string.Join(U, "Action", "5", "Bob", "8", ""), SideSoftware.IPokerTools));

            var manager = new HandFromMessageManager(Rooms.IPoker, SideSoftware.IPokerTools, HeronameProviderFactory.GetHeronameProvider(Rooms.IPoker),
                TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.IPoker), VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.IPoker));
            manager.GetWindowTitle = hwnd => hwnd == new IntPtr(4242) ? "Vienna | NL Hold'em | 0.01/0.02" : "iPoker Lobby";
            var hand = manager.GetHand(sequence);
            hand.Process(null);

            Assert.Equal(game, hand.GameNumber);
            Assert.Equal("Vienna", hand.TableName);
            Assert.False(hand.IsLimit || hand.IsTourney);
            Assert.Equal(new IntPtr(4242), hand.TableHwnd);
            Assert.Same(sequence, hand.DynamicMessage);
            // Carl sits out (his seat holds only his name) and is not dealt in; the hero is the settings' name.
            Assert.Equal(new[] { "Hero", "Alice", "Bob" }, hand.Players.Select(x => x.Nickname));
            Assert.Equal("Hero", hand.HeroPlayerByConfig.Nickname);
            Assert.Equal(Streets.Flop, hand.LastStreet);
            Assert.Equal(3, hand.StreetDatas[1].BoardCards.Count);
            Assert.True(hand.GetPlayer("Alice").IsFolded);
            Assert.Equal(2, hand.PlayersLeftCount);

            var hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayerByConfig, LogSessions.Hud);
            Assert.Equal(1, hudData.HudProfile.Id);
            Assert.Equal(new[] { RaiseId }, hudData.HudPopupProxy.DisplayFiltersProxies.Select(x => x.FilterId));
            Assert.Equal(new List<int> { RaiseId }, hudData.PlayersHitedFilters["Hero"]);
            Assert.False(hudData.PlayersHitedFilters.ContainsKey("Bob"));

            // The item shows for the raiser on the flop, not for the caller; with ShowOnFlop off, for nobody.
            var options = hudData.HudProfile.Popup.StatPages[0].Items[0].DisplayOptions;
            var heroData = hudData.PlayerDynamicDisplayDatas.Single(x => x.Player.Nickname == "Hero");
            var bobData = hudData.PlayerDynamicDisplayDatas.Single(x => x.Player.Nickname == "Bob");
            Assert.Equal(Streets.Flop, heroData.CurrentStreet);
            Assert.True(DisplayOptionsHelper.HitsDynamicOptions(options, heroData));
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(options, bobData));
            options.ShowOnFlop = false;
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(options, heroData));

            // At the hand's start the data carries no hits, and an item that needs a filter waits for them.
            var startData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, null, LogSessions.Hud);
            Assert.True(startData.IsInitialHandState);
            Assert.Null(startData.PlayerDynamicDisplayDatas);
            Assert.Equal("Hero", startData.PlayerOnPrefferedSeat.Nickname);
        }

        [Fact]
        public void HudProfileChosenInTheMenuIsKeptForTheNextHand()
        {
            // A new installation lists the hands' game types (the HUD menu's and the settings' lists).
            Assert.Equal(GameTypeHelper.GameTypeOptions.Select(x => x.Id), new ConfigGameTypes().Load().GameTypes.Select(x => x.Id));
            Workflow.Get<Repository<HudProfile>>().ListObjects.Add(new HudProfile { Id = 2, Popup = new Popup(new StatPage[0]) });
            var hand = new Hand { GameTypeOption = GameTypeHelper.GameTypeOptions[0] };

            // The menu's switch saves the choice, then redraws the table's HUD, which this manager never made (no table window here).
            Record.Exception(() => new TableHudManager(IntPtr.Zero, Rooms.PokerStars, null).OnProfileSwitched(hand.GameTypeOption, 2));

            Assert.Equal(2, HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, null, LogSessions.Hud).HudProfile.Id);
            Assert.Equal(2, new ConfigGameTypes().Load().GetHudProfileId(hand.GameType));
            Assert.Equal(0, GameTypeHelper.GameTypeOptions[0].HudProfileId);
        }

        [Fact]
        public void EachHelperProgramsHandsLightItsOwnIndicator()
        {
            var party = new ActionHelperIndicatorViewModel(SideSoftware.PartyCaption);
            var sessionLord = new ActionHelperIndicatorViewModel(SideSoftware.SessionLord);
            // A caption program's message: the table handle, then the hand history so far.
            var hh = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "party_ff_2016.txt")).Replace("\r\n", "\n").Replace("\n", "\r\n");
            new HudManager(null).OnDynamicMessagesSequence(new DynamicMessagesSequence { SideSoftware = SideSoftware.PartyCaption, Messages = { "HANDLE=1A2B\r\n" + hh } });

            Assert.True(party.IsActive);
            Assert.Contains(4950573552L, party.ReceivedGameNumbers);
            // A StarsHelper hand is not SessionLord's, though both programs are PokerStars helpers.
            Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData { SideSoftware = SideSoftware.StarsHelper, Room = Rooms.PokerStars });
            Assert.False(sessionLord.IsActive);
        }

        [Fact]
        public void HeroNameComesFromSettingsElseFromImportedHands()
        {
            var provider = HeronameProviderFactory.GetHeronameProvider(Rooms.Pacific);
            ConfigRooms.I.Heronames.Remove(Rooms.Pacific);
            Assert.Null(provider.GetHeroname());

            // Imported hands tell the hero only while auto-import runs, and only those of the room.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(new Hand { Room = Rooms.Pacific, Heroname = "Imported" });
            Assert.Null(provider.GetHeroname());
            var isStarted = typeof(AutoImportWorker).GetProperty(nameof(AutoImportWorker.IsStarted));
            isStarted.SetValue(null, true);
            try
            {
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(new Hand { Room = Rooms.PokerStars, Heroname = "Other" });
                Assert.Null(provider.GetHeroname());
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(new Hand { Room = Rooms.Pacific, Heroname = "Imported" });
                Assert.Equal("Imported", provider.GetHeroname());
            }
            finally
            {
                isStarted.SetValue(null, false);
            }

            ConfigRooms.I.SetHeroname(Rooms.Pacific, "Configured");
            Assert.Equal("Configured", provider.GetHeroname());
        }

        [Fact]
        public void TableTitlesOfTheParsedRooms()
        {
            var ft = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.FullTiltPoker).GetData("Ramsey (6 max) - $0.10/$0.25 - No Limit Hold'em");
            Assert.Equal("Ramsey (6 max)", ft.TableName);
            Assert.False(ft.IsTourney || ft.IsLimit || ft.IsOmaha);
            Assert.True(ft.IsHoldem);
            var ftRush = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.FullTiltPoker).GetData("Lake - $1/$2 - FL Hold'em Rush Tournament");
            Assert.True(ftRush.IsLimit && ftRush.IsZoom && ftRush.IsTourney);

            var ipoker = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.IPoker).GetData("Speed Vienna | NL Omaha | Level 3");
            Assert.Equal("Speed Vienna", ipoker.TableName);
            Assert.True(ipoker.IsZoom && ipoker.IsOmaha && ipoker.IsTourney);
            Assert.False(ipoker.IsHoldem);

            Assert.Null(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars));
            Assert.False(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.IPoker)("iPoker Lobby"));
        }

        [Fact]
        public void LockedFilterNeedsItsPackWhichNoLicenceGives()
        {
            var locked = new Filter { Id = 8, PackId = "pack-1" };
            var context = new StatisticsViewContext();
            // FilterCellContentViewLogical shows a locked filter's value only when its pack is purchased, else "--".
            Assert.True(locked.IsLocked);
            Assert.False(context.IsPackPurchased(locked.PackId));
            Assert.False(new Filter { Id = 9 }.IsLocked);
        }
    }
}
