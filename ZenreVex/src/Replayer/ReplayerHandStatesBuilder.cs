/*
 * Replays a hand as a list of ReplayerHandState snapshots. Each step clones the previous state
 * with Next, changes the clone and appends it with Add, which numbers it and fills the big-blind
 * amounts. The order is: posted blinds and antes, then each street up to the hand's last, and
 * finally a state with the winnings. Each street after preflop starts with a board-dealing state,
 * and every action on a street adds one state. A last pass marks in each state the seat whose
 * action produces the following state.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Turns a hand into the replay steps: the table after the blinds, then one state per dealt
    /// street and per action, and a final state where the pot goes to the winners. A hand read from
    /// the database is only parsed, so it is processed first. Chips follow Hand.Process: a raise
    /// amount is the raise-to total, a call or bet adds its amount.
    /// </summary>
    public static class ReplayerHandStatesBuilder
    {
        public static List<ReplayerHandState> Build(Hand hand, string heroNickname, bool showHerosCards, bool showOpponentsCards)
        {
            // Process must run first, since later steps read processed values such as UncalledBet,
            // StacksizeOnHandsEnd and PotWonAtSd.
            if (!hand.IsProcessed)
            {
                hand.Process(Workflow.Get<IRegHelper>());
            }

            // Without a given nickname the hand's own hero is used; if neither is known, no seat
            // is hero.
            heroNickname = heroNickname ?? hand.HeroPlayer?.Nickname;
            var states = new List<ReplayerHandState>();

            var seats = new List<ReplayerSeatState>();
            double pot = 0, deadMoney = 0;
            foreach (var player in hand.Players)
            {
                var isHero = player.Nickname == heroNickname;
                // This is the live blind that counts as the seat's bet. BB posts the big blind, SB
                // posts the small blind only if it posted first, and an out-of-queue big blind
                // adds another. With blinds 1/2, the BB seat has 2 in front of it.
                var blind = (player.Position == Positions.BB ? hand.BBAmount : player.Position == Positions.SB && player.PostedSmallBlindFirst ? hand.SBAmount : 0) +
                            (player.PostedBigBlindOutOfQueue ? hand.BBAmount : 0);
                // Antes and an out-of-queue small blind are dead money: they enter the pot but not
                // the seat's bet. With an ante of 0.25, a BB seat of 100 starts at 97.75 with a
                // bet of 2.
                var dead = hand.Ante + (player.PostedSmallBlindOutOfQueue ? hand.SBAmount : 0);
                pot += blind + dead;
                deadMoney += dead;
                seats.Add(new ReplayerSeatState
                {
                    Nickname = player.Nickname,
                    SeatNmb = player.SeatNmb,
                    Position = player.Position,
                    IsHero = isHero,
                    Stacksize = (player.InitialStacksize - blind - dead).RoundDeviation(),
                    BetAmount = blind.RoundDeviation(),
                    Cards = player.IsCardsKnown ? player.PocketCards.Cards : null,
                    CardsCount = player.IsCardsKnown ? player.PocketCards.Cards.Count : hand.IsOmaha ? 4 : 2,
                    IsCardsVisible = player.IsCardsKnown && (isHero ? showHerosCards : showOpponentsCards)
                });
            }

            // InitialPot holds only the dead money, which is the pot before any bet on this
            // street.
            var state = new ReplayerHandState
            {
                Seats = seats,
                BoardCards = new List<Card>(),
                Pot = pot.RoundDeviation(),
                InitialPot = deadMoney.RoundDeviation(),
                Street = Streets.Preflop,
                IsFirstState = true
            };
            Add(states, state, hand);

            foreach (var street in new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River })
            {
                // Streets after the hand's last are not played; the enum order serves as the
                // street order.
                if (street > hand.LastStreet)
                {
                    break;
                }

                if (street != Streets.Preflop)
                {
                    state = Next(state);
                    // Bets were already counted in Pot when they were made, so clearing them at a
                    // new street only moves them visually, and InitialPot then equals the whole
                    // pot.
                    state.Seats.ForEach(x => x.BetAmount = 0);
                    state.InitialPot = state.Pot;
                    state.BoardCards = hand.GetCardsOnBoard(street);
                    state.Street = street;
                    state.IsBoardDealingState = true;
                    Add(states, state, hand);
                }

                foreach (var action in hand.GetStreetData(street)?.Actions ?? new List<ActionInHand>())
                {
                    state = Next(state);
                    var seat = state.GetSeatState(action.Nickname);
                    // Raise amounts are raise-to totals, so only the difference is added: with 2
                    // in front, a raise to 6 adds 4. Calls and bets add their amount, and other
                    // actions add nothing.
                    var amount = action.Type == ActionTypes.Raise ? action.Amount - seat.BetAmount
                        : action.Type == ActionTypes.Call || action.Type == ActionTypes.Bet ? action.Amount : 0;
                    seat.Stacksize = (seat.Stacksize - amount).RoundDeviation();
                    seat.BetAmount = (seat.BetAmount + amount).RoundDeviation();
                    seat.LastAction = action.Type;
                    if (action.Type == ActionTypes.Fold)
                    {
                        seat.IsFolded = true;
                        // A folded seat's cards are hidden even when known.
                        seat.IsCardsVisible = false;
                    }
                    state.Pot = (state.Pot + amount).RoundDeviation();
                    state.LastActionInHand = action;
                    Add(states, state, hand);
                }
            }

            // The uncalled bet goes back, the pot goes to the winners and the cards shown down are
            // turned up.
            state = Next(state);
            foreach (var seat in state.Seats)
            {
                var player = hand.GetPlayer(seat.Nickname);
                // Each seat's uncalled bet leaves the pot, which then holds only what goes to the
                // winners.
                state.Pot = (state.Pot - player.UncalledBet).RoundDeviation();
                seat.BetAmount = 0;
                // Stacks are taken from the processed hand, not from summing the replay.
                seat.Stacksize = player.StacksizeOnHandsEnd;
                seat.IsWinner = player.PotWonAtSd > 0;
                seat.WonAmount = player.PotWonAtSd;
                // Only known cards that went to showdown are turned up; cards already visible stay
                // visible.
                if (player.WentToSd && player.IsCardsKnown)
                {
                    seat.IsCardsVisible = true;
                }
            }
            state.InitialPot = state.Pot;
            state.IsFinalState = true;
            Add(states, state, hand);

            // The seat to act next is the one whose action makes the following state.
            for (int i = 0; i < states.Count - 1; i++)
            {
                // The final state has no next state and so no active seat. Board-dealing states
                // have no action, so the state before one has no active seat either.
                var nextAction = states[i + 1].LastActionInHand;
                if (nextAction != null)
                {
                    states[i].GetSeatState(nextAction.Nickname).IsActive = true;
                }
            }

            return states;
        }

        private static ReplayerHandState Next(ReplayerHandState state)
        {
            // Seats are cloned so changes never touch earlier states. Clone clears LastAction and
            // IsActive, and IsBoardDealingState and LastActionInHand start unset.
            return new ReplayerHandState
            {
                Seats = state.Seats.Select(x => x.Clone()).ToList(),
                BoardCards = state.BoardCards.ToList(),
                Pot = state.Pot,
                InitialPot = state.InitialPot,
                Street = state.Street
            };
        }

        private static void Add(List<ReplayerHandState> states, ReplayerHandState state, Hand hand)
        {
            // The index equals the state's position in the list.
            state.StateIndex = states.Count;
            state.PotInBB = InBB(state.Pot, hand);
            state.InitialPotInBB = InBB(state.InitialPot, hand);
            foreach (var seat in state.Seats)
            {
                seat.Street = state.Street;
                seat.StacksizeInBB = InBB(seat.Stacksize, hand);
                seat.BetAmountInBB = InBB(seat.BetAmount, hand);
                seat.WonAmountInBB = InBB(seat.WonAmount, hand);
            }
            states.Add(state);
        }

        private static double InBB(double amount, Hand hand)
        {
            // With no big blind, every BB amount is zero. With a big blind of 2, 97.75 gives
            // 48.875 before rounding.
            return hand.BBAmount > 0 ? (amount / hand.BBAmount).RoundDeviation() : 0;
        }
    }
}
