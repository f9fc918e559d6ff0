using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One seat at a replay step: stack, bet in front of it, cards and what it just did.
    /// </summary>
    public class ReplayerSeatState
    {
        public string Nickname { get; set; }
        public int SeatNmb { get; set; }
        public Positions Position { get; set; }
        public bool IsHero { get; set; }

        /// <summary>
        /// The street of the hand state that holds this seat.
        /// </summary>
        public Streets Street { get; set; }

        public double Stacksize { get; set; }
        public double StacksizeInBB { get; set; }

        /// <summary>
        /// Chips in front of the seat on the current street; they go to the pot when the street ends.
        /// </summary>
        public double BetAmount { get; set; }
        public double BetAmountInBB { get; set; }

        /// <summary>
        /// Pocket cards when known, otherwise null; CardsCount says how many cards the seat holds.
        /// </summary>
        public List<Card> Cards { get; set; }
        public int CardsCount { get; set; }

        /// <summary>
        /// Cards shown face up; otherwise the seat shows CardsCount card backs (none once folded).
        /// </summary>
        public bool IsCardsVisible { get; set; }
        public bool IsFolded { get; set; }

        /// <summary>
        /// The seat that acts next.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// The action this seat made to reach this state, null if it did not act.
        /// </summary>
        public ActionTypes? LastAction { get; set; }

        public bool IsWinner { get; set; }
        public double WonAmount { get; set; }
        public double WonAmountInBB { get; set; }

        public ReplayerSeatState Clone()
        {
            var clone = (ReplayerSeatState)MemberwiseClone();
            clone.LastAction = null;
            clone.IsActive = false;
            return clone;
        }
    }
}
