using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street of a hand: its actions, the board cards dealt on it and what Process computes.
    /// </summary>
    public class StreetData
    {
        public Streets Street { get; set; }

        public List<ActionInHand> Actions { get; set; } = new List<ActionInHand>();

        /// <summary>
        /// The cards dealt on this street (three on the flop, one later).
        /// </summary>
        public List<Card> BoardCards { get; set; } = new List<Card>();

        /// <summary>
        /// The turn or river card.
        /// </summary>
        public Card BoardStreetCard { get; set; }

        public int PlayersCount { get; set; }

        public double InitialPot { get; set; }

        public double InitialPotInBB { get; set; }

        public ActionTypes LastActionType { get; set; }

        public bool ContainsAllinAction { get; set; }

        public bool ActionCapped { get; set; }

        /// <summary>
        /// The nicknames of those who acted on this street, in order of their first action.
        /// </summary>
        public IEnumerable<string> GetPlayersOnStreet()
        {
            return Actions.Select(x => x.Nickname).Distinct();
        }
    }
}
