/*
 * Turns delimited text messages for a HUD into typed records for hand start, board deals and
 * player actions. Parse splits a message on the message divider, picks the kind from the first
 * field and builds a StartHandMessageData, DealMessageData or ActionMessageData from the fields
 * that follow. A StartHand seat list is split again by seat divider and value divider into
 * PlayerMessageData entries. The game-to-window pairs recorded from StartHand are held in one
 * static map, shared across threads, that Deal and Action messages read. The SideSoftware value
 * decides whether amounts arrive as whole hundredths or as invariant-culture decimals, and whether
 * a hero name field is present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class ActionMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }

        public string Nickname;

        public ActionTypes ActionType;

        public double BetAmount;

        public override string ToString()
        {
            return $"{GameNumber};{TableHwnd};{Nickname} {ActionType} {BetAmount}";
        }
    }

    public class DealMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }

        public Streets Street;

        public List<Card> NewBoardCards = new List<Card>();

        public override string ToString()
        {
            return $"Deal, {GameNumber}, {TableHwnd}, {Street}:{NewBoardCards?.AggregateToStr(x => x.ToString())}";
        }
    }

    public class PlayerMessageData
    {
        public string Nickname;

        public int SeatNmb;

        public Positions Position;

        public double InitialStacksize;

        public bool IsSittingOut;

        public override string ToString()
        {
            return $"{Nickname}, {SeatNmb}, {InitialStacksize}, {Position}{(IsSittingOut ? ", seating out" : null)}";
        }
    }

    public class DynamicMessageParser
    {
        private const char MessageDividor = '\x1F';

        private const char SeatDividor = '\x1E'; //table seats dividor

        private const char ValuesDividor = '\x1D'; //player info dividor

        /// <summary>
        /// Maps a game number to its table window handle. Entries are only added or overwritten,
        /// never removed, and every read and write locks the dictionary itself.
        /// </summary>
        private static Dictionary<long, IntPtr> _gameTablePairs = new Dictionary<long, IntPtr>();

        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            // The fields are positional, so every index used below depends on the sender's field
            // order. A message with too few fields fails with an index exception.
            List<string> parts = msg.Split(MessageDividor).ToList();
            DynamicMessageTypes messageType = GetMessageType(parts[0]);

            if (messageType == DynamicMessageTypes.StartHand)
            {
                StartHandMessageData res = new StartHandMessageData
                {
                    Type = DynamicMessageTypes.StartHand, GameNumber = Convert.ToInt64(parts[1]),

                    TableHwnd = sideSoftware.IsPacific() ? new IntPtr(long.Parse(parts[2], NumberStyles.HexNumber)) : new IntPtr(long.Parse(parts[2])),
                    SBAmount = sideSoftware.IsPacific() ? parts[3].ToInt() / 100.0 : Convert.ToDouble(parts[3], CultureInfo.InvariantCulture),
                    BBAmount = sideSoftware.IsPacific() ? parts[4].ToInt() / 100.0 : Convert.ToDouble(parts[4], CultureInfo.InvariantCulture),
                    Ante = sideSoftware.IsPacific() ? parts[5].ToInt() / 100.0 : Convert.ToDouble(parts[5], CultureInfo.InvariantCulture),
                    TableSize = Convert.ToInt32(parts[6]),
                    OriginalMessage = msg
                };

                if (sideSoftware.IsCaption())
                    res.Heroname = parts[7];

                // With a hero name at field 7 the seat list moves to field 8. Empty segments, such
                // as one left by a trailing divider, are skipped.
                foreach (string seat in parts[sideSoftware.IsCaption() ? 8 : 7].Split(SeatDividor).Where(x => !string.IsNullOrEmpty(x)))
                {
                    PlayerMessageData player = getSeatPlayer(seat, sideSoftware);
                    if (player == null)
                        continue;

                    res.Players.Add(player);
                }

                if (sideSoftware.IsCaption())
                {
                    // For caption software a positive ante is added to each parsed player's
                    // starting stack, so stack 10 with ante 0.5 becomes 10.5.
                    if (res.Ante > 0)
                        res.Players.ForEach(x => x.InitialStacksize += res.Ante);
                }

                // Deal and Action messages get their table window only from this map, so their
                // hand's StartHand must be parsed first; a StartHand parsed again (each sequence
                // holds the hand's messages so far) sets the same pair again.
                lock (_gameTablePairs)
                    _gameTablePairs[res.GameNumber] = res.TableHwnd;

                return res;
            }
            else if (messageType == DynamicMessageTypes.Deal)
            {
                DealMessageData res = new DealMessageData
                {
                    Type = DynamicMessageTypes.Deal,
                    GameNumber = Convert.ToInt64(parts[1]),
                    Street = (Streets)(Convert.ToInt32(parts[2]) + 2),
                    OriginalMessage = msg
                };

                lock (_gameTablePairs)
                    res.TableHwnd = _gameTablePairs.GetValue(res.GameNumber);

                string newCards = null;

                // Joins all remaining fields. newCards stays null only when there are none, and
                // becomes "" when they are all blank.
                for (int i = 3; i < parts.Count; i++)
                    newCards += parts[i].Trim();

                // For these two caption variants the card text read above is dropped, and a fixed
                // card string chosen by street is used instead.
                if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                    newCards = res.Street == Streets.Flop ? "AsAdAh" : res.Street == Streets.Turn ? "Ac" : "2c";

                if (newCards != null)
                {
                    // Only the flop, or a text of exactly one card (two characters such as "Kd"),
                    // is turned into cards. A longer turn or river text leaves NewBoardCards
                    // empty.
                    if (newCards.Length == 2 || res.Street == Streets.Flop)
                    {
                        List<Card> cards = CardExtentions.GetCards(newCards.Trim().Remove("\0"));
                        if (cards?.Count > 0)
                            res.NewBoardCards.AddRange(cards);
                    }
                }

                return res;
            }
            else if (messageType == DynamicMessageTypes.Action)
            {
                ActionMessageData res = new ActionMessageData()
                {
                    Type = DynamicMessageTypes.Action,
                    GameNumber = Convert.ToInt64(parts[1]),
                    Nickname = parts[2],
                    ActionType = getActionType(parts[3]),
                    OriginalMessage = msg
                };
                lock (_gameTablePairs)
                    res.TableHwnd = _gameTablePairs.GetValue(res.GameNumber);

                //Если действие != "ход", то читаем его размер
                if (res.ActionType != ActionTypes.Check)
                    res.BetAmount = string.IsNullOrWhiteSpace(parts[4]) ? 0 : sideSoftware.IsCaption() ? parts[4].ToInt() / 100.0 : Convert.ToDouble(parts[4], CultureInfo.InvariantCulture);

                return res;
            }

            throw new NotSupportedException(messageType.ToString());
        }

        /// <summary>
        /// Matches the first field exactly and case-sensitively. Any other text throws
        /// ArgumentException before Parse builds anything.
        /// </summary>
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            switch (stroke)
            {
                case "StartHand": return DynamicMessageTypes.StartHand;
                case "Action": return DynamicMessageTypes.Action;
                case "Deal": return DynamicMessageTypes.Deal;
                default: throw new ArgumentException(stroke);
            }
        }

        #region Parse

        /// <summary>
        /// Returns null for a seat that should not be listed: an "EmptySeat", an entry with three
        /// or four values, or a caption entry with position "-1". Parse skips these nulls.
        /// </summary>
        private static PlayerMessageData getSeatPlayer(string seat, SideSoftware sideSoftware)
        {
            List<string> parts = seat.Split(ValuesDividor).ToList();
            PlayerMessageData res = new PlayerMessageData();

            // The sent seat index is zero-based, so "0" becomes seat 1.
            res.SeatNmb = parts[0].ToInt() + 1;

            if (parts[1] == "EmptySeat")
                return null;

            res.Nickname = parts[1];

            // An entry with only a seat and a name has no stack or position, and is taken as
            // sitting out.
            if (parts.Count == 2) { res.IsSittingOut = true; }
            else if (parts.Count >= 5)
            {
                res.InitialStacksize = sideSoftware.IsCaption() ? parts[2].ToInt() / 100.0 : Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);
                if (sideSoftware.IsCaption())
                    if (parts[3] == "-1") { return null; }
                res.Position = getPosition(parts[3]);
                // The player counts as active only when the fifth value contains the character
                // '1'.
                res.IsSittingOut = !parts[4].Contains("1");
            }
            else
                return null;

            return res;
        }

        private static ActionTypes getActionType(string action)
        {
            switch (action)
            {
                // A lone null character is read as a fold, the same as "1". The other codes are
                // the distinct powers of two 2, 4, 8 and 16.
                case "\0":
                case "1": return ActionTypes.Fold;
                case "2": return ActionTypes.Call;
                case "4": return ActionTypes.Raise;
                case "8": return ActionTypes.Check;
                case "16": return ActionTypes.Bet;
                default:
                    throw new ArgumentException("in getActionType");
            }
        }

        private static Positions getPosition(string position)
        {
            // The number becomes a single bit of the enum, so "3" gives enum value 8 and "0" gives
            // 1.
            return (Positions)(1 << position.ToInt());
        }

        #endregion
    }

    public class StartHandMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }

        public double SBAmount;

        public double BBAmount;

        public double Ante;

        public int TableSize;

        public string Heroname;

        public List<PlayerMessageData> Players = new List<PlayerMessageData>();

        public override string ToString()
        {
            return $"StartHand, {GameNumber}, {TableHwnd}, {BBAmount}/{SBAmount}{(Ante > 0 ? " ante " + Ante : null)}, {TableSize}max, {Heroname}\n{Players.AggregateToStr(x=>x.ToString(), "\n")}";
        }
    }

    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        public string OriginalMessage { get; set; }
    }
}
