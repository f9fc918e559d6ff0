using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using ZenreVex.Replayer.Chips;

namespace CalsaLia.Tests
{
    /// <summary>
    /// A hand's replay steps and the chips drawn for an amount. stars_replay.txt: Alice (button)
    /// raises to 0.06, Bob (small blind) calls, Hero (big blind) folds; Bob checks, Alice bets 0.10,
    /// Bob calls; on the turn Bob bets 0.30, Alice folds, the bet comes back and Bob takes 0.33.
    /// </summary>
    public class ReplayerTests
    {
        private static Hand ParseAndProcess(string file)
        {
            var hh = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file));
            var hand = ParseManager.ParseHand(hh.GetStrokes(), hh);
            hand.Process(null);
            return hand;
        }

        [Fact]
        public void ProcessedHandGivesItsReplaySteps()
        {
            var states = ReplayerHandStatesBuilder.Build(ParseAndProcess("stars_replay.txt"), null, true, false);

            // blinds, 3 preflop actions, flop dealt + 3 actions, turn dealt + 2 actions, final
            Assert.Equal(12, states.Count);
            Assert.Equal(Enumerable.Range(0, 12), states.Select(x => x.StateIndex));
            Assert.True(states[0].IsFirstState);
            Assert.Equal(new[] { 0.03, 0.09, 0.14, 0.14, 0.14, 0.14, 0.24, 0.34, 0.34, 0.64, 0.64, 0.34 }, states.Select(x => x.Pot));

            double[] Stacks(ReplayerHandState s) => new[] { "Alice", "Bob", "Hero" }.Select(n => s.GetSeatState(n).Stacksize).ToArray();
            Assert.Equal(new[] { 2, 1.49, 2.98 }, Stacks(states[0]));
            Assert.Equal(0.02, states[0].GetSeatState("Hero").BetAmount);
            Assert.True(states[0].GetSeatState("Alice").IsActive);
            Assert.Equal(new[] { 1.94, 1.49, 2.98 }, Stacks(states[1]));
            Assert.Equal(ActionTypes.Raise, states[1].GetSeatState("Alice").LastAction);
            Assert.Equal(new[] { 1.94, 1.44, 2.98 }, Stacks(states[3]));
            Assert.True(states[3].GetSeatState("Hero").IsFolded);

            // hero's cards face up, the opponents' cards stay down
            Assert.True(states[0].GetSeatState("Hero").IsCardsVisible);
            Assert.False(states[0].GetSeatState("Alice").IsCardsVisible);

            // a dealt street moves the bets into the pot and shows the board so far
            Assert.True(states[4].IsBoardDealingState);
            Assert.Equal(Streets.Flop, states[4].Street);
            Assert.Equal(0.14, states[4].InitialPot);
            Assert.All(states[4].Seats, x => Assert.Equal(0, x.BetAmount));
            Assert.Equal(new[] { "2c", "7d", "Jh" }, states[4].BoardCards.Select(x => x.ToString()));
            Assert.Equal(Streets.Turn, states[8].Street);
            Assert.Equal(4, states[8].BoardCards.Count);
            Assert.Equal(new[] { 1.84, 1.04, 2.98 }, Stacks(states[9]));

            // the uncalled bet returns and the winner takes the pot after rake
            var final = states.Last();
            Assert.True(final.IsFinalState);
            Assert.Equal(new[] { 1.84, 1.67, 2.98 }, Stacks(final));
            Assert.True(final.GetSeatState("Bob").IsWinner);
            Assert.Equal(0.33, final.GetSeatState("Bob").WonAmount);
            Assert.False(final.GetSeatState("Alice").IsWinner);
            Assert.Equal(17, final.PotInBB);
        }

        [Fact]
        public void ShowdownTurnsUpTheCardsShownDown()
        {
            var states = ReplayerHandStatesBuilder.Build(ParseAndProcess("stars_cash.txt"), "Hero", false, false);

            Assert.False(states[0].GetSeatState("Hero").IsCardsVisible);
            Assert.False(states[^2].GetSeatState("Alice").IsCardsVisible);
            var final = states.Last();
            Assert.True(final.GetSeatState("Alice").IsCardsVisible);
            Assert.True(final.GetSeatState("Hero").IsCardsVisible);
            Assert.False(final.GetSeatState("Bob").IsCardsVisible);
            Assert.True(final.GetSeatState("Alice").IsWinner);
            Assert.Equal(2.14, final.GetSeatState("Alice").Stacksize);
        }

        [Fact]
        public void StoredHandIsProcessedAndReplaysToTheEnd()
        {
            // As the main window's replayer reads stored hands: parsed, not processed.
            var hh = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "stars_cash.txt"));
            var states = ReplayerHandStatesBuilder.Build(ParseManager.ParseHand(1, Rooms.PokerStars, hh), null, true, false);

            Assert.Equal(15, states.Count);
            Assert.Equal(Streets.River, states[^2].Street);
            Assert.Equal(new[] { 2.14, 1.99, 1.86 }, new[] { "Alice", "Bob", "Hero" }.Select(n => states.Last().GetSeatState(n).Stacksize));
        }

        [Fact]
        public void ChipsForAnAmountAddUpToIt()
        {
            var denominations = new[] { 0.01, 0.05, 0.25, 1, 5, 25 }.Select(x => new ReplayerChip { Value = x, FileName = x + ".png" }).ToList();

            var chips = ChipHelper.GetChips(37.87, denominations);
            Assert.Equal(37.87, Math.Round(chips.Sum(x => x.Value), 2));
            Assert.Equal(new[] { 25, 5, 5, 1, 1, 0.25, 0.25, 0.25, 0.05, 0.05, 0.01, 0.01 }, chips.Select(x => x.Value));

            // one heap per denomination, split at the heap size, capped at the heap count
            var heaps = ChipHelper.GetChipHeaps(chips, 4, 2);
            Assert.Equal(new[] { 25.0, 10, 2, 0.5 }, heaps.Select(h => Math.Round(h.Sum(x => x.Value), 2)));
        }
    }
}
