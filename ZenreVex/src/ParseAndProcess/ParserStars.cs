/*
 * Reads a PokerStars hand history, already split into lines, on top of the shared ParserHh
 * parsing. The static constructor builds one ParseTags set with this room's section markers and
 * line indexes, and every instance passes it to the base class. Overrides pull the date, hand
 * number, table, game type and tournament buy-in from the first lines. Parse runs the base parse
 * first and then fills tournament places, prizes, rebuys and bounties for players the base already
 * knows, matching them by nickname.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Common;

using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ParserStars : ParserHh
    {
        #region Public Methods and Operators

        /// <summary>
        /// Public, mutable and shared by every instance, so a change here alters parsing for all
        /// PokerStars hands.
        /// </summary>
        public static ParseTags ParseTags;

        public ParserStars(List<string> hhStrokes, SessionAdvanced logSession) : base(hhStrokes, ParseTags, logSession)
        {
        }

        /// <summary>
        /// Get hand's play date and time
        /// </summary>
        /// <returns>return hand's play date and time</returns>
        public override DateTime GetDatePlayed()
        {
            DateTime datePlayed;
            // When the title has a bracketed part, the date is tried from the text between the
            // last '[' and the last space. If that is absent or fails to parse, the text after the
            // last '-' is tried instead.
            if (Strokes[0].LastIndexOf("]", StringComparison.Ordinal) > 0)
            {
                if (DateTime.TryParseExact(Strokes[0].BetweenLastAndLast("[", " ").Trim(), "yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out datePlayed))
                {
                    return datePlayed;
                }
            }
            // If this parse also fails, TryParseExact leaves datePlayed as DateTime.MinValue,
            // which is what callers get back.
            DateTime.TryParseExact(
                Strokes[0].BetweenLastAndLast("-", " ").Trim(),
                "yyyy/MM/dd H:mm:ss",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out datePlayed);
            return datePlayed;
        }

        /// <summary>
        /// Read hand from stroke and fill it in variables
        /// </summary>
        public override void Parse()
        {
            // Must run first: the tourney checks below use IsTourney, ShowDownIndex, SummaryIndex
            // and Players as they stand after the base parse.
            base.Parse();
            if (IsTourney)
            {
                if (ShowDownIndex > 0)
                {
                    // The showdown reader has its own rebuy branch, so returning here means
                    // ReadRebuysData never runs for the same hand.
                    ReadMttShowdownData();
                    return;
                }
                if (SummaryIndex > 0)
                {
                    ReadRebuysData();
                }
            }
        }

        /// <summary>
        /// Read rebuys data
        /// </summary>
        public void ReadRebuysData()
        {
            for (var l = SummaryIndex - 1; l > 0; l--)
            {
                var stroke = Strokes[l];
                if (stroke.IndexOf("re-buys and receives", StringComparison.Ordinal) <= 0)
                {
                    break;
                }
                var nickname = this.GetNicknameFromStart(stroke);
                // First throws if no seated player has this nickname, which aborts the parse.
                var player = Players.First(x => x.Nickname == nickname);
                player.TournamentInfo.DidRebuy = true;
                player.TournamentInfo.RebuyAmount = stroke.ReadDouble(stroke.LastIndexOf(" for ", StringComparison.Ordinal));
                // A rebuy worth more than the tournament buy-in counts as a double rebuy; with a
                // buy-in of 10, a rebuy of 20 sets DidDoubleRebuy.
                if (player.TournamentInfo.RebuyAmount > TournamentInfo.BuyIn)
                {
                    player.TournamentInfo.DidDoubleRebuy = true;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Read mtt showdown hand data
        /// </summary>
        public void ReadMttShowdownData()
        {
            // Scans only the lines strictly between the showdown and summary markers. Each line is
            // matched against finish, win, rebuy and bounty texts in that order, and continue
            // makes the first match the only one applied.
            for (var j = ShowDownIndex + 1; j < SummaryIndex; j++)
            {
                var stroke = Strokes[j];
                var placeIndex = stroke.IndexOf("finished the tournament in ", StringComparison.Ordinal);
                if (placeIndex > 0)
                {
                    placeIndex += "finished the tournament in ".Length;
                    var nickname = this.GetNicknameFromStart(stroke);
                    var player = Players.First(x => x.Nickname == nickname);
                    // The place number is read right after the marker text, and the cast to int
                    // drops any fraction.
                    player.TournamentInfo.Place = (int)stroke.ReadDouble(placeIndex);
                    int wonIndex;
                    // A prize is read only when " and received " comes after the place text;
                    // otherwise Prize keeps its prior value.
                    if ((wonIndex = stroke.LastIndexOf(" and received ", StringComparison.Ordinal)) > placeIndex)
                    {
                        player.TournamentInfo.Prize = stroke.ReadDouble(wonIndex + "and received".Length);
                    }
                    player.TournamentInfo.LeftTournament = true;
                    continue;
                }
                placeIndex = stroke.IndexOf("wins the tournament and receives ", StringComparison.Ordinal);
                if (placeIndex > 0)
                {
                    placeIndex += "wins the tournament and receives ".Length;
                    var nickname = this.GetNicknameFromStart(stroke);
                    var player = Players.First(x => x.Nickname == nickname);
                    // The tournament winner's line holds no place number, so 1 is set directly and
                    // the prize is read after the marker.
                    player.TournamentInfo.Place = 1;
                    player.TournamentInfo.Prize = stroke.ReadDouble(placeIndex);

                    player.TournamentInfo.LeftTournament = true;
                    if (player.TournamentInfo.Bounty > 0)
                    {
                        player.TournamentInfo.Bounty += player.TournamentInfo.Bounty;
                    }
                    continue;
                }
                var rebuyIndex = stroke.IndexOf("re-buys and receives", StringComparison.Ordinal);
                if (rebuyIndex > 0)
                {
                    var nickname = this.GetNicknameFromStart(stroke);
                    var player = Players.First(x => x.Nickname == nickname);
                    player.TournamentInfo.DidRebuy = true;
                    player.TournamentInfo.RebuyAmount = stroke.ReadDouble(stroke.LastIndexOf(" for ", StringComparison.Ordinal));
                    if (player.TournamentInfo.RebuyAmount > TournamentInfo.BuyIn)
                    {
                        player.TournamentInfo.DidDoubleRebuy = true;
                    }
                    continue;
                }
                var bountyIndex = stroke.IndexOf("bounty for eliminating", StringComparison.Ordinal);
                if (bountyIndex > 0)
                {
                    var nickname = this.GetNicknameFromStart(stroke);
                    // The bounty amount is the number ReadDouble finds from " wins the", and it
                    // replaces any earlier value.
                    Players.First(x => x.Nickname == nickname).TournamentInfo.Bounty = stroke.ReadDouble(" wins the");
                }
            }
        }

        /// <summary>
        /// Return hand received number
        /// </summary>
        /// <returns>fand received number</returns>
        public override long GetGameNumber()
        {
            // The hand number is the text between the first '#' and the next ':' on the title
            // line; Convert.ToInt64 throws if that text is not numeric.
            return Convert.ToInt64(Strokes[0].BetweenFirstAndNext("#", ":", 0));
        }

        /// <summary>
        /// Return hand table name in cash games
        /// </summary>
        /// <returns>hand's table name</returns>
        public override string GetTableNameCash()
        {
            // The table name is the text inside the first pair of single quotes on the second
            // line.
            return Strokes[1].BetweenFirstAndNext("'", "'", 0);
        }

        /// <summary>
        /// Return hand table name in tourney games
        /// </summary>
        /// <returns>hand's table name</returns>
        public override string GetTableNameTourney()
        {
            // Every space in the quoted name becomes " Table ", so "1234 5" turns into "1234 Table
            // 5".
            return Strokes[1].BetweenFirstAndNext("'", "'", 0).Replace(" ", " Table ");
        }

        /// <summary>
        /// Return number of seats in hand's table
        /// </summary>
        /// <returns>number of seats at hand's table</returns>
        public override int GetTableSize()
        {
            // The seat count is the number read after the last single quote on the second line,
            // truncated to int.
            return (int)Strokes[1].ReadDouble(Strokes[1].LastIndexOf("'"));
        }

        /// <summary>
        /// Return true if hand is PLO. Else return false.
        /// </summary>
        /// <returns>hand's type is PLO</returns>
        public override bool GetIsOmaha()
        {
            return Strokes[0].Contains(" Omaha ");
        }

        /// <summary>
        /// Return true if hand is zoom games. Else return false.
        /// </summary>
        /// <returns>hand's game is zoom</returns>
        public override bool GetIsZoom()
        {
            return Strokes[0].Contains("Zoom");
        }

        /// <summary>
        /// Return true if hand is limit games. Else return false.
        /// </summary>
        /// <returns>hand's game is limit</returns>
        public override bool GetIsLimit()
        {
            // Only a title containing "Hold'em Limit" counts as limit; any other game text returns
            // false.
            return Strokes[0].Contains("Hold'em Limit");
        }

        public override HandTournamentInfo GetTournamentInfo()
        {
            // With TourneyStrokeIndex set to 0 in the static constructor, this reads the title
            // line.
            var descriptionStr = Strokes[Tags.TourneyStrokeIndex];
            var info = new HandTournamentInfo();

            info.TournamentId = long.Parse(descriptionStr.BetweenFirstAndNext("Tournament #", ",", 0));
            var special = this.ReadSpecialTournament(descriptionStr);
            // A line recognised as a special tournament takes its buy-in and rake from that result
            // and the parser's Currency, and skips all parsing below.
            if (special != null)
            {
                info.BuyIn = special.BuyIn;
                info.Rake = special.Rake;
                info.Currency = Currency;
                info.SpecialTournamentInfo = special;
                return info;
            }

            info.BuyIn = descriptionStr.ReadDouble(",");
            // One '+' means buy-in and rake only. With two or more, the rake is the number after
            // the last '+' and the number after the first '+' is added to the buy-in as a bounty.
            // For "$10+$10+$2", BuyIn is 10 plus 10 and Rake is 2, with HasBounty set.
            if (descriptionStr.IndexOf("+", StringComparison.Ordinal) == descriptionStr.LastIndexOf("+", StringComparison.Ordinal))
            {
                info.Rake = descriptionStr.ReadDouble("+");
            }
            else
            {
                var rakeIndex = descriptionStr.LastIndexOf("+", StringComparison.Ordinal) + 1;
                info.Rake = descriptionStr.ReadDouble(rakeIndex);
                // Searching backward from the first '+' lands on that same '+', so this reads the
                // number right after the first '+'.
                info.BuyIn += descriptionStr.ReadDouble(descriptionStr.LastIndexOf("+", descriptionStr.IndexOf("+", StringComparison.Ordinal), StringComparison.Ordinal) + 1);
                info.HasBounty = true;
            }

            // Points games keep the parsed buy-in and rake. This test comes before the freeroll
            // one, so a points freeroll is not zeroed.
            if (descriptionStr.Contains("Points") || descriptionStr.Contains(" SC "))
            {
                info.Currency = Currencies.Points;
                return info;
            }

            if (descriptionStr.Contains("Freeroll"))
            {
                info.Currency = Currencies.Dollar;
                info.BuyIn = 0;
                info.Rake = 0;
                return info;
            }

            // Otherwise the currency is taken from the single character right after the first ",
            // ".
            info.Currency = CurrencyExtensions.ReadCurrency(descriptionStr.Substring(descriptionStr.IndexOf(", ", StringComparison.Ordinal) + 2, 1));
            return info;
        }

        /// <summary>
        /// Read Action player for stroke
        /// </summary>
        /// <param name="stroke">Stroke</param>
        /// <returns>Player nickname</returns>
        protected override string GetActionNickname(string stroke)
        {
            // Uses the last colon, so a nickname that itself holds a colon stays whole. Null comes
            // back when there is no colon or the line starts with one.
            var index = stroke.LastIndexOf(":", StringComparison.Ordinal);
            if (index < 1)
            {
                return null;
            }

            return stroke.Substring(0, index);
        }

        /// <summary>
        /// Read action word of the player from stroke
        /// </summary>
        /// <returns>action word</returns>
        protected override string GetActionWord(string stroke, string nickname)
        {
            // The action word is the word that follows "nickname: ", for example "bets" in "abc:
            // bets 10".
            return stroke.GetNextWord(nickname + ": ");
        }

        /// <summary>
        /// Scans the lines from the end of the seats up to the hole-cards marker, with the end
        /// excluded. The first small-blind and first big-blind posters are marked as posting first,
        /// and every later poster of the same blind is marked out of queue.
        /// </summary>
        protected override void ReadBlindsPosters(List<PlayerInHand> players, int seatsEndIndex)
        {
            var isFirstBB = false;
            var isFirstSB = false;
            for (var i = seatsEndIndex; i < HoleCardsIndex; i++)
            {
                var stroke = Strokes[i];
                // A combined small-and-big post is only taken once a first big blind has been
                // seen, and it marks both blinds as out of queue for that player.
                if (isFirstBB && stroke.Contains("small & big bl"))
                {
                    var bbPattern =
                        players.First(x => x.Nickname == stroke.Substring(0, stroke.LastIndexOf(":", StringComparison.Ordinal)));
                    bbPattern.PostedBigBlindOutOfQueue = true;
                    bbPattern.PostedSmallBlindOutOfQueue = true;
                }
                else if (stroke.Contains("posts small blind"))
                {
                    if (!isFirstSB)
                    {
                        players.First(
                            x => x.Nickname == stroke.Substring(0, stroke.LastIndexOf(":", StringComparison.Ordinal)))
                            .PostedSmallBlindFirst = true;
                        isFirstSB = true;
                    }
                    else
                    {
                        players.First(
                            x => x.Nickname == stroke.Substring(0, stroke.LastIndexOf(":", StringComparison.Ordinal)))
                            .PostedSmallBlindOutOfQueue = true;
                    }
                }
                else if (stroke.Contains("posts big blind"))
                {
                    if (!isFirstBB)
                    {
                        players.First(
                            x => x.Nickname == stroke.Substring(0, stroke.LastIndexOf(":", StringComparison.Ordinal)))
                            .PostedBigBlindFirst = true;
                        isFirstBB = true;
                    }
                    else
                    {
                        players.First(
                            x => x.Nickname == stroke.Substring(0, stroke.LastIndexOf(":", StringComparison.Ordinal)))
                            .PostedBigBlindOutOfQueue = true;
                    }
                }
            }
        }

        static ParserStars()
        {
            // Runs once before the first ParserStars is created, so the base constructor always
            // receives a filled tag set.
            ParseTags = new ParseTags()
            {
                Room = Rooms.PokerStars,
                StartingStr = "PokerStars",
                SBAmountStartChar = "(",
                BBAmountStartChar = "/",
                BlindsStrokeIndex = 0,
                TitleStrokeIndex = 0,
                HoleCardsTag = "*** HOLE CARDS ***",
                HeroCardsTag = "Dealt to",
                SummaryTag = "*** SUMMARY ***",
                FlopTag = "*** FLOP ***",
                TurnTag = "*** TURN ***",
                RiverTag = "*** RIVER ***",
                TourneyTag = "Tournament",
                TourneyStrokeIndex = 0,
                SeatsStartIndex = 2,

                FinalPotTag = "Total pot ",
                ToRemoveComaInCards = false,
                RaiseActionAmountContansTo = true,

                PostAnteStr = "posts the ante",
                ShownDownTag = "*** SHOW DOWN ***",
                CollectedFromPotTag = "collected",
                UncalledBetTag = "Uncalled bet (",
                ReturnedToTag = "returned to",
                RunItTwiceTag = "*** FIRST",
            };
        }

        #endregion
    }

    /// <summary>
    /// Holds one room's marker texts and line indexes that the shared parser reads; ParserStars
    /// fills a single instance for PokerStars.
    /// </summary>
    public class ParseTags
    {
        public Rooms Room;

        public string StartingStr;

        public string BBAmountStartChar;

        public string SBAmountStartChar;

        public int BlindsStrokeIndex;

        public int TitleStrokeIndex;

        public string HoleCardsTag;

        public string HeroCardsTag;

        public string SummaryTag;

        public string FlopTag;

        public string TurnTag;

        public string RiverTag;

        public string TourneyTag;

        public int TourneyStrokeIndex;

        public int SeatsStartIndex;

        public string FinalPotTag;

        public bool ToRemoveComaInCards;

        public bool RaiseActionAmountContansTo;

        public string PostAnteStr;

        public string PostSmallBlindTag;
        public string PostBigBlindTag;
        public string ShownDownTag;
        public string CollectedFromPotTag;
        public string UncalledBetTag;
        public string ReturnedToTag;
        public string RunItTwiceTag;
    }
}
