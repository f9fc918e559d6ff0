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
    /// Parser of PartyPoker text hand histories (no summary section):
    /// <code>
    /// #Game No : 123456789
    /// ***** Hand History for Game 123456789 *****
    /// $0.01/$0.02 USD NL Texas Hold'em - Wednesday, January 15, 12:34:56 EDT 2020
    /// Table Aludra (Real Money)
    /// Seat 1 is the button
    /// Total number of players : 3/6
    /// Seat 1: Alice ( $2 USD )
    /// Bob posts small blind [$0.01 USD].
    /// ** Dealing down cards **
    /// Dealt to Hero [  Ah Kd ]
    /// Alice raises [$0.06 USD]        (the chips added, not the total)
    /// Alice is all-In  [$1.94 USD]
    /// ** Dealing Flop ** [ 2c, 7d, Jh ]
    /// Alice shows [ Qd, Qc ] three of a kind, Queens.
    /// Alice wins $0.28 USD from the main pot with three of a kind, Queens.
    /// </code>
    /// A tournament's game line reads "NL Texas Hold'em $1 USD + $0.10 USD Buy-in Trny:123456
    /// Level:1 Blinds-Antes(10/20 -0) - Wednesday, January 15, 12:34:56 EDT 2020".
    /// </summary>
    public class ParserPartyPoker : ParserHh
    {
        public static ParseTags ParseTags;

        static ParserPartyPoker()
        {
            ParseTags = new ParseTags
            {
                Room = Rooms.PartyPoker,
                StartingStr = "#Game No : ",
                SBAmountStartChar = null,
                BBAmountStartChar = "/",
                BlindsStrokeIndex = 2,
                TitleStrokeIndex = 2,
                HoleCardsTag = "** Dealing down cards **",
                HeroCardsTag = "Dealt to",
                SummaryTag = null,
                FlopTag = "** Dealing Flop **",
                TurnTag = "** Dealing Turn **",
                RiverTag = "** Dealing River **",
                TourneyTag = "Trny:",
                TourneyStrokeIndex = 2,
                SeatsStartIndex = 6,
                FinalPotTag = null,
                ToRemoveComaInCards = true,
                RaiseActionAmountContansTo = true,
                PostAnteStr = "posts ante",
                PostSmallBlindTag = "posts small blind",
                PostBigBlindTag = "posts big blind",
                CollectedFromPotTag = " wins ",
                RunItTwiceTag = "** Dealing second"
            };
        }

        public ParserPartyPoker(List<string> hhStrokes, SessionAdvanced logSession) : base(hhStrokes, ParseTags, logSession)
        {
        }

        /// <summary>
        /// Line 0 is shared with 888poker; PartyPoker's line 1 names no room.
        /// </summary>
        public override bool VerifyRoom()
        {
            return base.VerifyRoom() && Strokes.Count > 1 && Strokes[1].StartsWith("***** Hand History for Game", StringComparison.Ordinal);
        }

        public override void Parse()
        {
            base.Parse();
            if (Players == null)
            {
                return;
            }

            ButtonSeatNmb = (int)Strokes[4].ReadDouble(4);

            // The pots won: "Alice wins $0.28 USD from the main pot ...".
            for (var i = HoleCardsIndex + 1; i < Strokes.Count; i++)
            {
                var stroke = Strokes[i];
                if (StartsWithPlayer(stroke, out PlayerInHand player, out string rest) && rest.StartsWith(Tags.CollectedFromPotTag, StringComparison.Ordinal))
                {
                    player.PotWonAtSd += rest.ReadDouble(Tags.CollectedFromPotTag.Length);
                }
            }
        }

        public override DateTime GetDatePlayed()
        {
            // "Wednesday, January 15, 12:34:56 EDT 2020" without the week day and the zone.
            var parts = Strokes[2].FromLastToEnd(" - ").Split(' ').Skip(1).ToList();
            parts.RemoveAt(parts.Count - 2);
            DateTime.TryParseExact(string.Join(" ", parts), "MMMM d, HH:mm:ss yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
            return result;
        }

        public override long GetGameNumber()
        {
            return Convert.ToInt64(Strokes[0].FromFirstToEnd(":").Trim());
        }

        public override string GetTableNameCash()
        {
            return Strokes[3].BetweenFirstAndNext("Table ", " (").Trim();
        }

        public override string GetTableNameTourney()
        {
            return Strokes[2].BetweenFirstAndNext(Tags.TourneyTag, " ") + ", " + GetTableNameCash();
        }

        /// <summary>
        /// From "Total number of players : 3/6"; without it, a full ring.
        /// </summary>
        public override int GetTableSize()
        {
            var line = Strokes[5];
            return line.Contains("/") ? (int)line.ReadDouble("/") : 10;
        }

        public override bool GetIsOmaha()
        {
            return Strokes[2].Contains("Omaha");
        }

        public override bool GetIsZoom()
        {
            return Strokes[3].Contains("Fast Forward");
        }

        public override bool GetIsLimit()
        {
            return Strokes[2].Contains(" FL ") || Strokes[2].Contains("Fixed Limit");
        }

        protected override bool GetIsPotLimit()
        {
            return Strokes[2].Contains(" PL ");
        }

        public override bool IsPlayMoney()
        {
            return Strokes[3].Contains("Play Money");
        }

        /// <summary>
        /// Cash: "$0.01/$0.02 USD ..."; tournament: "Blinds-Antes(10/20 -0)".
        /// </summary>
        protected override double GetSBAmount()
        {
            var line = Strokes[Tags.BlindsStrokeIndex];
            var slash = line.IndexOf("/", StringComparison.Ordinal);
            return line.ReadDouble(Math.Max(line.LastIndexOf(" ", slash, StringComparison.Ordinal), line.LastIndexOf("(", slash, StringComparison.Ordinal)));
        }

        public override HandTournamentInfo GetTournamentInfo()
        {
            var line = Strokes[Tags.TourneyStrokeIndex];
            var info = new HandTournamentInfo
            {
                TournamentId = Convert.ToInt32(line.BetweenFirstAndNext(Tags.TourneyTag, " ")),
                Currency = Currencies.Chip
            };

            var buyInIndex = line.IndexOf(" Buy-in", StringComparison.Ordinal);
            if (buyInIndex > 0)
            {
                var prices = line.Substring(0, buyInIndex);
                prices = prices.Substring(prices.IndexOf("$", StringComparison.Ordinal) >= 0 ? prices.IndexOf("$", StringComparison.Ordinal) : 0);
                info.BuyIn = prices.ReadDouble();
                info.Rake = prices.Contains("+") ? prices.ReadDouble("+") : 0;
                info.Currency = prices.Substring(0, 1).ReadCurrency();
            }

            return info;
        }

        /// <summary>
        /// Shown cards come as "Alice shows [ Qd, Qc ] ...", without a colon after the nickname.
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
