using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parser of 888poker (Pacific) text hand histories:
    /// <code>
    /// #Game No : 123456789
    /// ***** 888poker Hand History for Game 123456789 *****
    /// $0.01/$0.02 Blinds No Limit Holdem - *** 15 01 2020 12:34:56
    /// Table Aludra 6 Max (Real Money)
    /// Seat 1 is the button
    /// Total number of players : 3
    /// Seat 1: Alice ( $2.00 )
    /// Bob posts small blind [$0.01]
    /// ** Dealing down cards **
    /// Dealt to Hero [ Ah, Kd ]
    /// Alice raises [$0.06]            (the chips added, not the total)
    /// ** Dealing flop ** [ 2c, 7d, Jh ]
    /// Alice shows [ Qd, Qc ]
    /// ** Summary **
    /// Alice collected [ $0.28 ]
    /// </code>
    /// A tournament's table line reads "Tournament #123456 $1 + $0.10 - Table #1 9 Max (Real Money)".
    /// </summary>
    public class ParserPacific : ParserHh
    {
        public static ParseTags ParseTags;

        static ParserPacific()
        {
            ParseTags = new ParseTags
            {
                Room = Rooms.Pacific,
                StartingStr = "#Game No : ",
                SBAmountStartChar = null,
                BBAmountStartChar = "/",
                BlindsStrokeIndex = 2,
                TitleStrokeIndex = 2,
                HoleCardsTag = "** Dealing down cards **",
                HeroCardsTag = "Dealt to",
                SummaryTag = "** Summary **",
                FlopTag = "** Dealing flop **",
                TurnTag = "** Dealing turn **",
                RiverTag = "** Dealing river **",
                TourneyTag = "Tournament #",
                TourneyStrokeIndex = 3,
                SeatsStartIndex = 6,
                FinalPotTag = null,
                ToRemoveComaInCards = true,
                RaiseActionAmountContansTo = true,
                PostAnteStr = "posts ante",
                PostSmallBlindTag = "posts small blind",
                PostBigBlindTag = "posts big blind",
                CollectedFromPotTag = "collected",
                RunItTwiceTag = "** Run it twice"
            };
        }

        public ParserPacific(List<string> hhStrokes, SessionAdvanced logSession) : base(hhStrokes, ParseTags, logSession)
        {
        }

        /// <summary>
        /// Line 0 is shared with PartyPoker; line 1 names 888.
        /// </summary>
        public override bool VerifyRoom()
        {
            return base.VerifyRoom() && Strokes.Count > 1 && (Strokes[1].Contains("888") || Strokes[1].Contains("Pacific") || Strokes[1].Contains("Cassava"));
        }

        public override void Parse()
        {
            base.Parse();
            if (Players != null && Strokes[4].EndsWith(" is the button"))
            {
                ButtonSeatNmb = (int)Strokes[4].ReadDouble(4);
            }
        }

        public override DateTime GetDatePlayed()
        {
            DateTime.TryParseExact(Strokes[2].FromLastToEnd("***").Trim(), "dd MM yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
            return result;
        }

        public override long GetGameNumber()
        {
            return Convert.ToInt64(Strokes[0].FromFirstToEnd(":").Trim());
        }

        public override string GetTableNameCash()
        {
            return Strokes[3].BetweenFirstAndNext("Table ", " ");
        }

        public override string GetTableNameTourney()
        {
            return Strokes[3].BetweenFirstAndNext("#", " ") + ", Table " + Strokes[3].BetweenFirstAndNext("Table #", " ");
        }

        public override int GetTableSize()
        {
            var index = Strokes[3].IndexOf(" Max", StringComparison.Ordinal);
            return index > 0 ? (int)Strokes[3].ReadDouble(Strokes[3].LastIndexOf(" ", index - 1, StringComparison.Ordinal)) : 10;
        }

        public override bool GetIsOmaha()
        {
            return Strokes[2].Contains("Omaha");
        }

        public override bool GetIsZoom()
        {
            return Strokes[1].Contains("Snap");
        }

        public override bool GetIsLimit()
        {
            return Strokes[2].Contains("Fixed Limit");
        }

        protected override bool GetIsPotLimit()
        {
            return Strokes[2].Contains("Pot Limit");
        }

        public override bool IsPlayMoney()
        {
            return Strokes[3].Contains("Play Money");
        }

        /// <summary>
        /// The small blind opens the blinds line: "$0.01/$0.02 Blinds ...".
        /// </summary>
        protected override double GetSBAmount()
        {
            return Strokes[Tags.BlindsStrokeIndex].ReadDouble(0);
        }

        /// <summary>
        /// "Tournament #123456 $1 + $0.10 - Table #1 ...": the buy-in and the fee.
        /// </summary>
        public override HandTournamentInfo GetTournamentInfo()
        {
            var line = Strokes[Tags.TourneyStrokeIndex];
            var info = new HandTournamentInfo
            {
                TournamentId = Convert.ToInt64(line.BetweenFirstAndNext("#", " ")),
                Currency = Currencies.Chip
            };

            var prices = line.BetweenFirstAndNext(" ", " - ", line.IndexOf("#", StringComparison.Ordinal));
            if (prices.Contains("+"))
            {
                info.BuyIn = prices.ReadDouble();
                info.Rake = prices.ReadDouble("+");
                info.Currency = prices.Trim().Substring(0, 1).ReadCurrency();
            }

            return info;
        }

        /// <summary>
        /// Shown cards come as "Alice shows [ Qd, Qc ]", without a colon after the nickname.
        /// </summary>
        protected override void CheckStrokeOnShowindCardsUntilSd(string stroke)
        {
            if (!stroke.Contains(" shows ["))
                return;

            if (ContainsCards(stroke, out List<Card> cards) && cards.Count == 2 && StartsWithPlayer(stroke, out PlayerInHand player, out string _))
            {
                player.PocketCards = new PocketCards(cards);
            }
        }
    }
}
