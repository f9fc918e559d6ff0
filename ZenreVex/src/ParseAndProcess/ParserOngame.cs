using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parser of Ongame text hand histories:
    /// <code>
    /// ***** History for hand R5-75443872-57 *****
    /// Start hand: Tue Mar 23 10:26:47 GMT+0100 2010
    /// Table: Lemon Tree [75443872] (NO_LIMIT TEXAS_HOLDEM $0.01/$0.02, Real money)
    /// User: Hero
    /// Button: seat 1
    /// Players in round: 3
    /// Seat 1: Alice ($2)
    /// Bob posts small blind ($0.01)
    /// ---
    /// Dealing pocket cards
    /// Dealing to Hero: [Ah, Kd]
    /// Alice raises $0.06 to $0.06
    /// --- Dealing flop [2c, 7d, Jh]
    /// Summary:
    /// Main pot: $0.29 won by Alice ($0.28)
    /// Seat 1: Alice ($2.14), net: +$0.14, [Qd, Qc] (THREE_OF_A_KIND QUEEN)
    /// ***** End of hand R5-75443872-57 *****
    /// </code>
    /// The summary's seat lines give each player's stack at the end of the hand, which Process
    /// takes as it is for this room. A tournament hand's first line names the tournament:
    /// "***** History for hand T5-18949600-3 (TOURNAMENT: "Sunday Warm-up", S-1234-5678, buy-in: $10) *****",
    /// and its table line ends in "TC": "Table: Table #12 [18949600] (NO_LIMIT TEXAS_HOLDEM 25/50, TC)".
    /// </summary>
    public class ParserOngame : ParserHh
    {
        public static ParseTags ParseTags;

        static ParserOngame()
        {
            ParseTags = new ParseTags
            {
                Room = Rooms.Ongame,
                StartingStr = "***** History for hand ",
                SBAmountStartChar = null,
                BBAmountStartChar = "/",
                BlindsStrokeIndex = 2,
                TitleStrokeIndex = 2,
                HoleCardsTag = "Dealing pocket cards",
                HeroCardsTag = "Dealing to",
                SummaryTag = "Summary:",
                FlopTag = "--- Dealing flop",
                TurnTag = "--- Dealing turn",
                RiverTag = "--- Dealing river",
                TourneyTag = "(TOURNAMENT: ",
                TourneyStrokeIndex = 0,
                SeatsStartIndex = 6,
                FinalPotTag = "Main pot: ",
                ToRemoveComaInCards = true,
                RaiseActionAmountContansTo = true,
                PostAnteStr = "posts ante",
                PostSmallBlindTag = "posts small blind",
                PostBigBlindTag = "posts big blind",
                RunItTwiceTag = "--- Dealing second"
            };
        }

        public ParserOngame(List<string> hhStrokes, SessionAdvanced logSession) : base(hhStrokes, ParseTags, logSession)
        {
        }

        public override void Parse()
        {
            base.Parse();
            if (Players != null)
            {
                ButtonSeatNmb = (int)Strokes[4].ReadDouble("seat");
            }
        }

        /// <summary>
        /// The local start time; the time zone is left out.
        /// </summary>
        public override DateTime GetDatePlayed()
        {
            // "Tue Mar 23 10:26:47 GMT+0100 2010" without the week day and the zone.
            var words = Strokes[1].FromFirstToEnd("Start hand:").Trim().Split(' ').Where(x => !x.StartsWith("GMT")).Skip(1);
            DateTime.TryParseExact(string.Join(" ", words), "MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
            return result;
        }

        /// <summary>
        /// "R5-75443872-57" gives 7544387257: the table's number followed by the hand's.
        /// </summary>
        public override long GetGameNumber()
        {
            var id = Strokes[0].BetweenFirstAndNext(Tags.StartingStr, " ");
            return Convert.ToInt64(id.FromFirstToEnd("-").Remove("-"));
        }

        public override string GetTableNameCash()
        {
            return Strokes[2].BetweenFirstAndNext("Table: ", " [").Trim();
        }

        public override string GetTableNameTourney()
        {
            return GetTournamentInfo().TournamentId + ", " + GetTableNameCash();
        }

        /// <summary>
        /// The history does not tell the table's size: more than six players means a full ring.
        /// </summary>
        public override int GetTableSize()
        {
            return Players.Count > 6 ? 10 : 6;
        }

        public override bool GetIsOmaha()
        {
            return Strokes[2].Contains("OMAHA");
        }

        public override bool GetIsZoom()
        {
            return false;
        }

        public override bool GetIsLimit()
        {
            return Strokes[2].Contains("(LIMIT ") || Strokes[2].Contains("FIXED_LIMIT");
        }

        protected override bool GetIsPotLimit()
        {
            return Strokes[2].Contains("POT_LIMIT");
        }

        public override bool IsPlayMoney()
        {
            return Strokes[2].Contains("Play money");
        }

        /// <summary>
        /// The small blind is the word before "/": "(NO_LIMIT TEXAS_HOLDEM $0.01/$0.02, ...)".
        /// </summary>
        protected override double GetSBAmount()
        {
            var line = Strokes[Tags.BlindsStrokeIndex];
            var slash = line.IndexOf("/", StringComparison.Ordinal);
            return line.ReadDouble(line.LastIndexOf(" ", slash, StringComparison.Ordinal));
        }

        /// <summary>
        /// From "(TOURNAMENT: "Sunday Warm-up", S-1234-5678, buy-in: $10)": the number 12345678 and the
        /// buy-in, with the rake when it is added ("$10+$1").
        /// </summary>
        public override HandTournamentInfo GetTournamentInfo()
        {
            var parts = Strokes[Tags.TourneyStrokeIndex].BetweenFirstAndNext(Tags.TourneyTag, ") *****").Split(new[] { ", " }, StringSplitOptions.None);
            var prices = parts[parts.Length - 1].FromFirstToEnd(":").Trim();
            return new HandTournamentInfo
            {
                TournamentId = Convert.ToInt64(parts[parts.Length - 2].FromFirstToEnd("-").Remove("-")),
                BuyIn = prices.ReadDouble(),
                Rake = prices.Contains("+") ? prices.ReadDouble("+") : 0,
                Currency = prices.Substring(0, 1).ReadCurrency()
            };
        }

        /// <summary>
        /// Reads shown cards and end stacks from the seat lines, and the pots from
        /// "... won by Alice ($0.28)" or "won by Alice ($0.14), Hero ($0.14)".
        /// </summary>
        public override void AnalyzeSummary()
        {
            if (SummaryIndex <= 0)
            {
                return;
            }

            for (var i = SummaryIndex + 1; i < Strokes.Count; i++)
            {
                var stroke = Strokes[i];

                if (stroke.StartsWith("Seat ", StringComparison.Ordinal) && StartsWithPlayer(stroke, out PlayerInHand player, out string rest))
                {
                    player.StacksizeOnHandsEnd = rest.ReadDouble("(");
                    if (ContainsCards(rest, out List<Card> cards))
                    {
                        player.PocketCards = new PocketCards(cards);
                    }

                    continue;
                }

                var wonIndex = stroke.IndexOf(" won by ", StringComparison.Ordinal);
                if (wonIndex < 0)
                {
                    continue;
                }

                foreach (var winner in stroke.Substring(wonIndex + " won by ".Length).Split(new[] { "), " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (StartsWithPlayer(winner.Trim(), out PlayerInHand winnerPlayer, out string amount))
                    {
                        winnerPlayer.PotWonAtSd += amount.ReadDouble("(");
                    }
                }
            }
        }
    }
}
