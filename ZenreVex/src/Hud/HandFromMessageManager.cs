using System;
using System.Collections.Generic;
using System.Linq;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds the live hand of one table from a helper program's message sequence: the StartHand gives the stakes,
    /// the seats and the table window (whose title gives the table name and game), the Action and Deal messages that
    /// follow give the streets. A caption program's hand history (PartyPoker) is parsed as a whole. The hand is not
    /// processed here.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly SideSoftware _sideSoftware;
        private readonly IHeronameProvider _heronameProvider;
        private readonly ITableTitleDataHelper _tableTitleDataHelper;
        private readonly Func<string, bool> _verifyTableTitle;
        private readonly IDynamicHandHelper _dynamicHandHelper;
        private long _heronameGameNumber;
        private string _heroname;
        private string _serverTitle;
        private TableTitleData _serverTitleData;

        /// <summary>
        /// Reads a table window's title.
        /// </summary>
        public Func<IntPtr, string> GetWindowTitle = WinApiHelper.GetWindowTitle;

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider,
            ITableTitleDataHelper tableTitleDataHelper, Func<string, bool> verifyTableTitle)
        {
            _room = room;
            _sideSoftware = sideSoftware;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle;

            if (sideSoftware == SideSoftware.PartyCaption)
                _dynamicHandHelper = new DynamicHandHelperPartyCaption(heronameProvider);
        }

        /// <summary>
        /// Null when the sequence holds no StartHand or its window is no table of the room.
        /// </summary>
        public Hand GetHand(DynamicMessagesSequence sequence)
        {
            if (_dynamicHandHelper != null)
            {
                var dynamicHand = _dynamicHandHelper.OnReceived(sequence.Messages.Last());
                if (dynamicHand != null)
                    dynamicHand.DynamicMessage = sequence;
                return dynamicHand;
            }

            var datas = sequence.Messages.Select(x => DynamicMessageParser.Parse(x, _sideSoftware)).ToList();
            var start = datas.OfType<StartHandMessageData>().LastOrDefault();
            if (start == null)
                return null;

            var title = GetWindowTitle(start.TableHwnd);
            if (_verifyTableTitle != null && !_verifyTableTitle(title))
            {
                LogSessions.Hud.LogWarning("Not a table title: " + title);
                return null;
            }

            var hand = new Hand
            {
                GameNumber = start.GameNumber,
                Room = _room,
                SideSoftware = _sideSoftware,
                TableHwnd = start.TableHwnd,
                TableTitle = title,
                SBAmount = start.SBAmount,
                BBAmount = start.BBAmount,
                Ante = start.Ante,
                TableSize = start.TableSize,
                DatePlayed = DateTime.Now,
                IsDynamic = true,
                DynamicMessage = sequence
            };

            if (!SetTitleData(hand, title))
            {
                LogSessions.Hud.LogWarning("Out of the licence limits: " + title);
                return null;
            }

            // The provider is asked once a hand (reading the client's windows can take a while), not once a message.
            if (start.Heroname == null && _heronameGameNumber != start.GameNumber)
            {
                _heroname = _heronameProvider?.GetHeroname();
                _heronameGameNumber = start.GameNumber;
            }
            hand.Heroname = start.Heroname ?? _heroname;

            hand.Players = new List<PlayerInHand>();
            foreach (var seat in start.Players)
            {
                var player = new PlayerInHand(seat.Nickname)
                {
                    SeatNmb = seat.SeatNmb,
                    InitialStacksize = seat.InitialStacksize,
                    Position = seat.Position,
                    IsSittingOut = seat.IsSittingOut,
                    PostedBigBlindFirst = seat.Position == Positions.BB,
                    PostedSmallBlindFirst = seat.Position == Positions.SB
                };

                // A sitting-out player is dealt no cards; the hero sitting out is kept aside.
                if (seat.IsSittingOut)
                {
                    if (seat.Nickname == hand.Heroname)
                        hand.HeroPlayerSitOuted = player;
                    continue;
                }

                hand.Players.Add(player);
            }

            var button = hand.Players.FirstOrDefault(x => x.Position == Positions.BTN)
                         ?? hand.Players.FirstOrDefault(x => x.Position == Positions.SB);
            hand.ButtonSeatNmb = button?.SeatNmb ?? 0;

            hand.HeroPlayer = hand.Heroname == null ? null : hand.Players.FirstOrDefault(x => x.Nickname == hand.Heroname);
            hand.HasHero = hand.HeroPlayer != null;

            var street = new StreetData { Street = Streets.Preflop };
            hand.StreetDatas = new List<StreetData> { street };

            foreach (var data in datas.Where(x => x.GameNumber == start.GameNumber && x.Type != DynamicMessageTypes.StartHand))
            {
                var deal = data as DealMessageData;
                if (deal != null)
                {
                    street = new StreetData { Street = deal.Street, BoardCards = deal.NewBoardCards.ToList() };
                    if (deal.Street != Streets.Flop)
                        street.BoardStreetCard = deal.NewBoardCards.FirstOrDefault();
                    hand.StreetDatas.Add(street);
                    continue;
                }

                var action = data as ActionMessageData;
                if (action != null)
                {
                    street.Actions.Add(new ActionInHand
                    {
                        Nickname = action.Nickname,
                        Type = action.ActionType,
                        Amount = action.BetAmount,
                        Street = street.Street
                    });
                }
            }

            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand);

            return hand;
        }

        /// <summary>
        /// False for a tournament whose title gives no buy-in when the licence server does not answer that it is
        /// within the licence limits: such a table gets no HUD.
        /// </summary>
        private bool SetTitleData(Hand hand, string title)
        {
            if (string.IsNullOrEmpty(title))
                return true;

            TableTitleData data = _tableTitleDataHelper?.GetData(title);
            if (data != null)
            {
                hand.TableName = data.TableName;
                hand.IsTourney = data.IsTourney;
                hand.IsZoom = data.IsZoom;
                hand.IsLimit = data.IsLimit;
                hand.IsOmaha = data.IsOmaha;
                hand.IsCap = data.IsCap;
                hand.IsPotLimit = data.IsPotLimit;
                if (data.IsTourney && data.BuyIn != null)
                {
                    hand.TournamentInfo = new HandTournamentInfo { BuyIn = data.BuyIn.Value };
                    return true;
                }
            }
            else
            {
                // Rooms without a title parser: "Name - stakes - game", as PokerStars and Pacific title their tables.
                var index = title.IndexOf(" - ", StringComparison.Ordinal);
                hand.TableName = index > 0 ? title.Substring(0, index) : title;
                hand.IsTourney = title.Contains("Tournament");
                hand.IsZoom = title.Contains("Zoom") || title.Contains("Snap");
                hand.IsOmaha = title.Contains("Omaha");
                hand.IsPotLimit = title.Contains("Pot Limit");
                hand.IsLimit = title.Contains("Limit") && !title.Contains("No Limit") && !hand.IsPotLimit;
                hand.IsCap = title.Contains("Cap");
            }
            if (!hand.IsTourney)
                return true;

            // The buy-in is not in the title (no parser, or one that reads no buy-in): the licence server tells it,
            // and whether it is within the limits.
            var answer = GetServerTitleData(title);
            if (answer == null || answer.IsOutOfLicenseLimits)
                return false;
            hand.TournamentInfo = new HandTournamentInfo { BuyIn = answer.BuyIn ?? 0 };
            return true;
        }

        /// <summary>
        /// The licence server's answer for the title (asked once per title), null when there is none.
        /// </summary>
        private TableTitleData GetServerTitleData(string title)
        {
            if (title == _serverTitle)
                return _serverTitleData;
            _serverTitle = title;
            try
            {
                _serverTitleData = Workflow.Get<IEncryptedMessageSender>()
                    .RequestAsync(new TableTitleDataRequest { TableTitle = title, RoomId = (int)_room }).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogException("TableTitleDataRequest", e);
                _serverTitleData = null;
            }
            return _serverTitleData;
        }
    }
}
