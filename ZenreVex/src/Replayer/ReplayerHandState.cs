using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JetBrains.Annotations;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One snapshot of the table at a replay step: seats, board cards, pot, street and the action
    /// that led to it.
    /// </summary>
    public class ReplayerHandState
    {
        public int StateIndex { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        public List<ReplayerSeatState> Seats;

        /// <summary>
        /// All burn, flop, turn, river cards are in this list. Example:
        /// [A♠,A♣,9♥,K♠,8♦,6♠] - first three cards are flop, last cards are turn and river respectively
        /// </summary>
        public List<Card> BoardCards { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        public double Pot { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
        public double PotInBB { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        /// <summary>
        /// Pot as it stood at the start of the replay, kept apart from Pot, which changes with each
        /// step.
        /// </summary>
        public double InitialPot { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
        public double InitialPotInBB { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        public bool IsFinalState { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        /// <summary>
        /// Indicates whether this state is needed to rebuild board cards cache faster
        /// </summary>
        public bool IsBoardDealingState { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        public Streets Street { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        public bool IsFirstState { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        public ActionInHand LastActionInHand { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        [DebuggerStepThrough]
        public ReplayerSeatState GetSeatState([NotNull] string nickname)
        {
            // Returns null when no seat has this nickname; if two seats share it, only the first
            // is found. Seats must be set before this is called.
            return Seats.FirstOrDefault(x => x.Nickname == nickname);
        }
    }
}
