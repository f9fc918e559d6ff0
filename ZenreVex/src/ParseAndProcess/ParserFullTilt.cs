/*
 * Parses Full Tilt Poker hand-history text by giving the shared ParserHh base a set of
 * room-specific tags and overriding its header readers. The static constructor builds one
 * ParseTags instance, which every instance constructor passes to the base. The instance
 * constructor then splits the first line on " - " so the date can be read from those pieces. Most
 * overrides read only Strokes[0], the title line, and test it for fixed substrings.
 * ReadBlindsPosters walks the lines between the seat list and the hole-cards tag and flags how
 * each player posted blinds.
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
  public class ParserFullTilt : ParserHh
  {
    /// <summary>
    /// Shared by every instance; the language runs the static constructor before the first instance
    /// constructor hands this to the base.
    /// </summary>
    public static ParseTags ParseTags;

    static ParserFullTilt()
    {
      ParseTags = new ParseTags
      {
        Room = Rooms.FullTiltPoker,
        StartingStr = "Full Tilt Poker",
        SBAmountStartChar = " - ",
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
        SeatsStartIndex = 1,
        FinalPotTag = "Total pot ",
        ToRemoveComaInCards = false,
        RaiseActionAmountContansTo = true,
        PostAnteStr = " antes ",
        PostBigBlindTag = "posts the big blind",
        PostSmallBlindTag = "posts the small blind",
        CollectedFromPotTag = "wins the pot",
        ShownDownTag = "*** SHOW DOWN ***",
        UncalledBetTag = "Uncalled bet of ",
        ReturnedToTag = "returned to",
        RunItTwiceTag = "*** FIRST"
      };
    }

    public string[] FirstStrokePars;

    public ParserFullTilt(List<string> hhStrokes, SessionAdvanced logSession) : base(hhStrokes, ParseTags, logSession)
    {
      // Pieces of the title line split on " - "; the array is empty when there are no lines.
      FirstStrokePars = hhStrokes.Count > 0 ? hhStrokes[0].Split(new[] { " - " }, StringSplitOptions.None) : new string[0];
    }
    public override DateTime GetDatePlayed()
    {
      string dateStr;
      // Bracketed form: the text between the first "[" and the last "]" has " ET -" removed. The
      // lambda given to GetDateTime removes its last space-separated part before the text is
      // parsed as HH:mm:ss yyyy/MM/dd.
      if (Strokes[0].LastIndexOf("]", StringComparison.Ordinal) > 0)
      {
        dateStr = Strokes[0].BetweenFirstAndLast("[", "]").Remove(" ET -");
        return GetDateTime(dateStr.Trim(), "HH:mm:ss yyyy/MM/dd", date => date.Replace(date.FromLastToEnd(" "), ""), false);
      }

      // Unbracketed form: the second-to-last piece holds the time followed by one more
      // space-separated token, which is cut off. The last piece holds the date. They are joined as
      // "date time". If parsing fails, TryParseExact leaves result at DateTime.MinValue.
      dateStr = FirstStrokePars[FirstStrokePars.Length - 2].Trim();
      dateStr = FirstStrokePars.Last().Trim() + " " + dateStr.Substring(0, dateStr.LastIndexOf(" ", StringComparison.Ordinal));
      DateTime.TryParseExact(dateStr, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result);
      return result;
    }

    protected override double GetSBAmount()
    {
      // The small blind is the number just before the first "/". For "... $0.50/$1 ...", str ends
      // in " $0.50", and reading starts at that last space.
      int index = Strokes[0].IndexOf("/", StringComparison.Ordinal);
      string str = Strokes[0].Substring(0, index);
      return str.ReadDouble(startIndex: str.LastIndexOf(" ", StringComparison.Ordinal));
    }

    public override long GetGameNumber()
    {
      // The hand number is the text between the first "#" and the next ":".
      return Convert.ToInt64(Strokes[0].BetweenFirstAndNext("#", ":"));
    }

    public override string GetTableNameCash()
    {
      return Strokes[0].BetweenFirstAndNext("Table ", " ").Trim();
    }

    public override string GetTableNameTourney()
    {
      // Built from the text inside the last parentheses, then ", Table " and the word after "Table
      // ".
      return $"{Strokes[0].BetweenFirstAndNext("(", ")", Strokes[0].LastIndexOf("(", StringComparison.Ordinal))}, Table {Strokes[0].BetweenFirstAndNext("Table ", " ")}";
    }

    public override int GetTableSize()
    {
      if (Strokes[0].Contains("Heads-Up"))
        return 2;

      // Reading starts two characters before " max", so both "6 max" and "10 max" are read. With
      // no " max" tag the table size defaults to 9.
      return Strokes[0].Contains(" max") ? (int)Strokes[0].ReadDouble(Strokes[0].IndexOf(" max", StringComparison.Ordinal) - 2) : 9;
    }

    public override bool GetIsOmaha()
    {
      return Strokes[0].Contains(" Omaha ");
    }

    public override bool GetIsZoom()
    {
      return Strokes[0].Contains(" Rush ");
    }

    public override bool GetIsLimit()
    {
      return Strokes[0].Contains("- Limit Hold'em -") || Strokes[0].Contains("FL Hold'em");
    }

    public override HandTournamentInfo GetTournamentInfo()
    {
      return new HandTournamentInfo();
    }

    protected override bool GetIsTourney()
    {
      return GetIsTourneyFromStacksize() || base.GetIsTourney() || Strokes[Tags.TourneyStrokeIndex].Contains("Sit & Go") || Strokes[Tags.TourneyStrokeIndex].Contains("Guarantee");
    }

    protected override bool GetIsPotLimit()
    {
      return base.GetIsPotLimit() || Strokes[0].Contains("PL Hold'em");
    }

    protected override void CheckStrokeOnShowindCardsUntilSd(string stroke)
    {
      // Only reveals of exactly two cards whose line starts with a known player set that player's
      // pocket cards; any other card count is skipped.
      if (!stroke.Contains(" shows ["))
        return;

      if (ContainsCards(stroke, out List<Card> cards) && cards.Count == 2)
      {
        if (StartsWithPlayer(stroke, out PlayerInHand pih, out string _))
        {
          pih.PocketCards = new PocketCards(cards);
          return;
        }
      }
    }

    protected override void ReadBlindsPosters(List<PlayerInHand> players, int seatsEndIndex)
    {
      bool bbSet = false;
      bool sbSet = false;

      // Lines are scanned from seatsEndIndex up to, but not including, HoleCardsIndex.
      for (int index = seatsEndIndex; index < HoleCardsIndex; index++)
      {
        var stroke = Strokes[index];

        // A dead small blind counts as out of queue only once a big blind has already been seen.
        if (bbSet && stroke.Contains("a dead small blind"))
        {
          players.First(x => x.Nickname == stroke.Substring(0, stroke.IndexOf(" posts a", StringComparison.Ordinal))).PostedSmallBlindOutOfQueue = true;
          continue;
        }

        // In cash games, sitting-out players are removed from the Players field rather than from
        // the players argument.
        if (stroke.Contains("is sitting out") && !IsTourney)
        {
          Players.Remove(x => x.Nickname == stroke.Substring(0, stroke.IndexOf(" is sitting o", StringComparison.Ordinal)));
          continue;
        }

        // The first small-blind poster is flagged First and any later one OutOfQueue. The nickname
        // is the text before the tag, minus the one space in front of it.
        int sbPostCharsCount = stroke.IndexOf(Tags.PostSmallBlindTag, StringComparison.Ordinal);
        if (sbPostCharsCount > 0)
        {
          if (!sbSet)
          {
            players.First(x => x.Nickname == stroke.Substring(0, sbPostCharsCount - 1)).PostedSmallBlindFirst = true;
            sbSet = true;
          }
          else
            players.First(x => x.Nickname == stroke.Substring(0, sbPostCharsCount - 1)).PostedSmallBlindOutOfQueue = true;

          continue;
        }

        int bbPostCharsCount = stroke.IndexOf(Tags.PostBigBlindTag, StringComparison.Ordinal);
        if (bbPostCharsCount > 0)
        {
          if (!bbSet)
          {
            players.First(x => x.Nickname == stroke.Substring(0, bbPostCharsCount - 1)).PostedBigBlindFirst = true;
            bbSet = true;
          }
          else
            players.First(x => x.Nickname == stroke.Substring(0, bbPostCharsCount - 1)).PostedBigBlindOutOfQueue = true;

          continue;
        }

        // Any other " posts " amount equal to BBAmount counts as an out-of-queue big blind; for
        // example "Bob posts 1" with a big blind of 1.
        var postCharsCount = stroke.IndexOf(" posts ", StringComparison.Ordinal);
        if (postCharsCount > 0)
        {
          var posted = stroke.ReadDouble(postCharsCount + " posts ".Length);
          if (posted.IsAlmostEqual(BBAmount))
          {
            players.First(x => x.Nickname == stroke.Substring(0, postCharsCount)).PostedBigBlindOutOfQueue = true;
            continue;
          }
        }
      }
    }
  }
}
