/*
 * Reads hand-history files copied under Data/Hands next to the test binary. Each file is run
 * through ParseManager and then Hand.Process, as the import does. The room is first checked by
 * seeing which single parser's VerifyRoom accepts the text. The tests then check positions,
 * preflop and postflop flags, pot, rake, winnings, tournament details, places, prizes and all-in
 * EV on the processed hand. They also cover the light parse and text that no parser accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Hand-history text to a processed Hand through ParseManager, as the import does. The cash
    /// files hold one hand in each room's format: Alice (button) raises to 0.06, Bob (small blind)
    /// folds, Hero (big blind) calls; Alice bets 0.08 on the flop and Hero calls; Alice's set of
    /// queens wins 0.28 of the 0.29 pot at showdown.
    /// </summary>
    public class ParseAndProcessTests
    {
        private static string ReadHh(string file)
        {
            // AppContext.BaseDirectory is the test output folder, so the hand files must be copied
            // there.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file));
        }

        /// <summary>
        /// The text is passed both split into lines by GetStrokes and whole. The per-player figures
        /// checked below exist only after Process has run.
        /// </summary>
        private static Hand ParseAndProcess(string file)
        {
            var hh = ReadHh(file);
            var hand = ParseManager.ParseHand(hh.GetStrokes(), hh);
            hand.Process(null);
            return hand;
        }

        /// <summary>
        /// One of each parser over the same lines. The iPoker parser takes the lines joined back
        /// with "\n" into one string rather than the list.
        /// </summary>
        private static IEnumerable<IHHParser> AllParsers(List<string> strokes)
        {
            yield return new ParserStars(strokes, LogSessions.Main);
            yield return new ParserFullTilt(strokes, LogSessions.Main);
            yield return new ParserPacific(strokes, LogSessions.Main);
            yield return new ParserOngame(strokes, LogSessions.Main);
            yield return new ParserPartyPoker(strokes, LogSessions.Main);
            yield return new ParserIpoker(strokes.AggregateToStr("\n"));
        }

        [Theory]
        [InlineData("stars_cash.txt", Rooms.PokerStars)]
        [InlineData("fulltilt_cash.txt", Rooms.FullTiltPoker)]
        [InlineData("ipoker_cash.xml", Rooms.IPoker)]
        [InlineData("pacific_cash.txt", Rooms.Pacific)]
        [InlineData("ongame_cash.txt", Rooms.Ongame)]
        public void CashHandOfEachRoomIsParsedAndProcessed(string file, Rooms room)
        {
            // Single throws unless exactly one parser claims the file, so this also checks that no
            // other room's parser accepts it.
            Assert.Equal(room, AllParsers(ReadHh(file).GetStrokes()).Single(x => x.VerifyRoom()).Room);

            var hand = ParseAndProcess(file);
            var alice = hand.GetPlayer("Alice");
            var bob = hand.GetPlayer("Bob");
            var hero = hand.GetPlayer("Hero");

            Assert.Equal(room, hand.Room);
            Assert.False(hand.IsTourney);
            Assert.Equal(0.02, hand.BBAmount, 6);
            Assert.Equal("Hero", hand.Heroname);
            Assert.Equal(2, hand.GameTypeOption.Id);
            Assert.Equal("2c7dJhQs3c", hand.Board);

            Assert.Equal(Positions.BTN, alice.Position);
            Assert.Equal(Positions.SB, bob.Position);
            Assert.Equal(Positions.BB, hero.Position);

            Assert.True(alice.DidVpip && alice.OpenRaisedPreflop);
            Assert.True(hero.DidVpip && !hero.OpenRaisedPreflop && hero.CalledOpenRaisePreflop);
            Assert.False(bob.DidVpip);
            Assert.Equal(PreflopActionFacing.OneRaise, hero.PreflopActionFacing);
            Assert.Equal("XC", hero.GetActionStamp(Streets.Flop));
            Assert.Equal(PostflopActionRows.XC, hero.FlopActionRow);

            Assert.True(hand.HasShowDown && alice.WentToSd && hero.WentToSd);
            Assert.Equal("QdQc", alice.PocketCards.AbbreviationAhJs);
            // Pot: Alice 0.06 + Hero 0.06 + Bob's 0.01 blind preflop, plus 0.08 each on the flop,
            // makes 0.29. Less 0.01 rake, that leaves 0.28.
            Assert.Equal(0.28, hand.FinalPotSize, 6);
            Assert.Equal(0.01, hand.Rake, 6);
            // Alice put in 0.14 and collected 0.28, for +0.14. Hero lost his 0.14 and Bob his 0.01
            // blind.
            Assert.Equal(0.14, alice.AmountWonInHand, 6);
            Assert.Equal(-0.14, hero.AmountWonInHand, 6);
            Assert.Equal(-0.01, bob.AmountWonInHand, 6);
            Assert.Equal(2.14, alice.StacksizeOnHandsEnd, 6);
        }

        [Fact]
        public void TournamentHandGivesAntesPlacesPrizesAndAllinEv()
        {
            var hand = ParseAndProcess("stars_sng.txt");
            var bob = hand.GetPlayer("Bob");
            var hero = hand.GetPlayer("Hero");

            Assert.True(hand.IsTourney);
            Assert.Equal(456, hand.TournamentInfo.TournamentId);
            Assert.Equal(1.0, hand.TournamentInfo.BuyIn, 6);
            Assert.Equal(0.1, hand.TournamentInfo.Rake, 6);
            Assert.Equal(10, hand.Ante, 6);
            Assert.Equal(170, hand.M, 6);
            Assert.Equal(Positions.SB, bob.Position);

            // Bob busts heads-up in a 6-max SNG: 2nd place pays 35% and 1st 65% of 6 buy-ins.
            Assert.Equal(0, bob.StacksizeOnHandsEnd, 6);
            Assert.Equal(2, bob.TournamentInfo.Place);
            Assert.Equal(2.1, bob.TournamentInfo.Prize, 6);
            Assert.Equal(1, hero.TournamentInfo.Place);
            Assert.Equal(3.9, hero.TournamentInfo.Prize, 6);
            Assert.True(bob.TournamentInfo.LeftTournament && hero.TournamentInfo.LeftTournament);

            // Aces against kings all-in preflop: about 81% of the 1400 pot.
            Assert.True(hand.HasAllinComparison);
            Assert.Equal(Streets.Preflop, bob.AllinStreet);
            Assert.InRange(hero.WinAllInChance, 79, 84);
            Assert.InRange(hero.AllInEvInHand, 0.79 * 1400, 0.84 * 1400);
            // The two players' EVs share the whole 1400 pot between them.
            Assert.Equal(1400, hero.AllInEvInHand + bob.AllInEvInHand, 6);
            // Hero collects the 1400 pot, so his EV difference is his EV less 1400, which comes
            // out negative.
            Assert.Equal(hero.AllInEvInHand - 1400, hero.AllInEvDiff, 6);
        }

        [Fact]
        public void AnActionIsAllinOnlyWhenItLeavesNothingBehind()
        {
            // stars_replay.txt: Bob's call of $0.05 from his $1.50 leaves $1.44 behind.
            var hand = ParseAndProcess("stars_replay.txt");

            // No action in the hand is flagged all-in.
            Assert.DoesNotContain(hand.GetAllActions(), x => x.IsAllin);
        }

        /// <summary>
        /// Tournament hands as the rooms write them: Party's tournament file begins the hand at
        /// "***** Hand History for Game" and names "Trny: 59658935"; Ongame names the tournament on
        /// the first line; PokerStars' number is above int's range.
        /// </summary>
        [Theory]
        [InlineData("party_tourney_2011.txt", Rooms.PartyPoker, 59658935, 11, 1050)]
        [InlineData("ongame_tourney.txt", Rooms.Ongame, 12345678, 10, 1850)]
        [InlineData("stars_tourney.txt", Rooms.PokerStars, 2901234567, 1.4, 3370)]
        public void TournamentHandsAsTheRoomsWriteThem(string file, Rooms room, long tournamentId, double buyIn, double heroWon)
        {
            var hand = ParseAndProcess(file);

            Assert.Equal(room, hand.Room);
            Assert.True(hand.IsTourney);
            // A long is used because the PokerStars id 2901234567 is above int.MaxValue
            // (2147483647).
            Assert.Equal(tournamentId, hand.TournamentInfo.TournamentId);
            Assert.Equal(buyIn, hand.TournamentInfo.BuyIn, 6);
            Assert.Equal(Currencies.Dollar, hand.TournamentInfo.Currency);
            Assert.Equal(heroWon, hand.GetPlayer("Hero").AmountWonInHand, 6);
        }

        [Fact]
        public void ParseHandLightReadsTheBaseStats()
        {
            // The light parse reads the raw text directly, with no line split and no Process step.
            var light = ParseManager.ParseHandLight(ReadHh("stars_cash.txt"));

            Assert.Equal(Rooms.PokerStars, light.Room);
            Assert.Equal(2001, light.GameNumber);
            Assert.Equal(new DateTime(2020, 1, 15, 12, 34, 56), light.DatePlayed);
            var alice = light.GetPlayer("Alice");
            var bob = light.GetPlayer("Bob");
            var hero = light.GetPlayer("Hero");
            // Alice opened with a raise, so she had a chance to limp but did not. Bob faced that
            // raise, so he had a VPIP chance but no limp chance.
            Assert.True(alice.DidPfr && alice.DidVpip && alice.LimpOpp && !alice.DidLimp);
            Assert.True(bob.VpipOpp && !bob.DidVpip && !bob.LimpOpp);
            Assert.True(hero.DidVpip && !hero.DidPfr);
        }

        [Fact]
        public void TextOfNoKnownRoomHasNoParser()
        {
            const string text = "Hand 1 of some other site\nSeat 1: Alice ($2)\n";
            var strokes = text.GetStrokes();

            // Text from an unknown site gets no parser. The light parse returns null instead of
            // throwing, and the full parse throws HandParsingException carrying the original text
            // as Hh.
            Assert.Null(ParseManager.GetParser(strokes));
            Assert.Null(ParseManager.ParseHandLightOrCatch(text));
            var ex = Assert.Throws<HandParsingException>(() => ParseManager.ParseHand(strokes, text));
            Assert.Equal(text, ex.Hh);
        }
    }
}
