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
    /// A tournament's game line reads "NL Texas Hold'em $11 USD Buy-in Trny: 59658935 Level: 3
    /// Blinds(50/100) - Friday, April 01, 11:31:02 CEST 2011"; tournament files begin each hand at
    /// its "***** Hand History for Game" line, without the "#Game No : " line. A cash header may name
    /// the table's buy-in instead of the blinds: "$10 USD NL Texas Hold'em - ...".
    /// </summary>
    public class ParserPartyPoker : ParserHh
    {
        public static ParseTags ParseTags;

        private const string HandHistoryLine = "***** Hand History for Game ";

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

        public ParserPartyPoker(List<string> hhStrokes, SessionAdvanced logSession) : base(ReadableStrokes(hhStrokes), ParseTags, logSession)
        {
        }

        /// <summary>
        /// The lines as the parser reads them: a hand that begins at its "***** Hand History for
        /// Game N *****" line gets the "#Game No : N" line before it, so that every line keeps its
        /// index; the 2016 client's "seat 1: ..." lines read as "Seat 1: ...".
        /// </summary>
        private static List<string> ReadableStrokes(List<string> strokes)
        {
            var lines = strokes.Select(x => x.StartsWith("seat ", StringComparison.Ordinal) ? "S" + x.Substring(1) : x).ToList();
            if (lines.Count > 0 && lines[0].StartsWith(HandHistoryLine, StringComparison.Ordinal))
                lines.Insert(0, ParseTags.StartingStr + lines[0].BetweenFirstAndNext(HandHistoryLine, " "));
            return lines;
        }

        /// <summary>
        /// Line 0 is shared with 888poker; PartyPoker's line 1 names no room.
        /// </summary>
        public override bool VerifyRoom()
        {
            return base.VerifyRoom() && Strokes.Count > 1 && Strokes[1].StartsWith(HandHistoryLine, StringComparison.Ordinal);
        }

        public override void Parse()
        {
            base.Parse();
            if (Players == null)
            {
                return;
            }

            ButtonSeatNmb = (int)Strokes[4].ReadDouble(4);

            // The pots won: "Alice wins $0.28 USD from the main pot ...", and the cards shown or not
            // shown, also on streets without actions (all-in players): "Alice shows [ Qd, Qc ] ...",
            // "Bob doesn't show [ Qd, Qs ] ...".
            for (var i = HoleCardsIndex + 1; i < Strokes.Count; i++)
            {
                var stroke = Strokes[i];
                if (!StartsWithPlayer(stroke, out PlayerInHand player, out string rest))
                {
                    continue;
                }

                if (rest.StartsWith(Tags.CollectedFromPotTag, StringComparison.Ordinal))
                {
                    player.PotWonAtSd += rest.ReadDouble(Tags.CollectedFromPotTag.Length);
                }
                else if ((rest.StartsWith(" shows [", StringComparison.Ordinal) || rest.StartsWith(" doesn't show [", StringComparison.Ordinal)) && ContainsCards(rest, out List<Card> cards) && cards.Count == 2)
                {
                    player.PocketCards = new PocketCards(cards);
                }
            }
        }

        /// <summary>
        /// Without a summary section, a hand is complete with its pots won.
        /// </summary>
        protected override bool IsComplete()
        {
            return Strokes.Any(x => x.Contains(Tags.CollectedFromPotTag));
        }

        public override DateTime GetDatePlayed()
        {
            // "Wednesday, January 15, 12:34:56 EDT 2020" (2016's client: "Wednesday,August 31, ...")
            // without the week day and the zone.
            var parts = Strokes[2].FromLastToEnd(" - ").FromFirstToEnd(",").Trim().Split(' ').ToList();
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
            return TournamentNumber(Strokes[2]) + ", " + GetTableNameCash();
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
            return Strokes[3].Contains("Fast Forward") || Strokes[2].Contains("fastforward");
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
        /// Cash: "$0.01/$0.02 USD ..."; tournament: "Blinds(50/100)". A header naming the table's
        /// buy-in leaves the blinds to the posts: "Bob posts small blind [$0.05 USD].".
        /// </summary>
        protected override double GetSBAmount()
        {
            if (!HeaderNamesBlinds())
                return PostedBlind(Tags.PostSmallBlindTag);
            var line = Strokes[Tags.BlindsStrokeIndex];
            var slash = line.IndexOf("/", StringComparison.Ordinal);
            return line.ReadDouble(Math.Max(line.LastIndexOf(" ", slash, StringComparison.Ordinal), line.LastIndexOf("(", slash, StringComparison.Ordinal)));
        }

        protected override double GetBBAmount()
        {
            return HeaderNamesBlinds() ? base.GetBBAmount() : PostedBlind(Tags.PostBigBlindTag);
        }

        /// <summary>
        /// The game part of the header, before " - " and the date, holds "/" when it names the blinds.
        /// </summary>
        private bool HeaderNamesBlinds()
        {
            var line = Strokes[Tags.BlindsStrokeIndex];
            return line.Substring(0, Math.Max(line.LastIndexOf(" - ", StringComparison.Ordinal), 0)).Contains("/");
        }

        /// <summary>
        /// The first post of the blind; 0 when nobody posts it.
        /// </summary>
        private double PostedBlind(string tag)
        {
            return Strokes.Take(HoleCardsIndex).FirstOrDefault(x => x.Contains(tag))?.ReadDouble(tag) ?? 0;
        }

        /// <summary>
        /// The number after "Trny:", with or without a space: "Trny:123456", "Trny: 59658935".
        /// </summary>
        private string TournamentNumber(string line)
        {
            return line.FromFirstToEnd(Tags.TourneyTag).TrimStart().Split(' ')[0];
        }

        public override HandTournamentInfo GetTournamentInfo()
        {
            var line = Strokes[Tags.TourneyStrokeIndex];
            var info = new HandTournamentInfo
            {
                TournamentId = Convert.ToInt64(TournamentNumber(line)),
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
    }
}
