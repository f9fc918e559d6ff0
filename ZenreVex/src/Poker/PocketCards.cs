using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's hole cards, in the order they were dealt.
    /// </summary>
    public class PocketCards
    {
        public List<Card> Cards { get; private set; }

        public PocketCards(List<Card> cards)
        {
            Cards = cards;
        }

        /// <summary>
        /// From back-to-back two-character cards: "TsAh".
        /// </summary>
        public PocketCards(string cards) : this(cards.GetCards())
        {
        }

        /// <summary>
        /// The cards as written, without separators: "AhJs".
        /// </summary>
        public string AbbreviationAhJs
        {
            get { return Cards.AggregateToStr(x => x.Abbreviation); }
        }

        /// <summary>
        /// The hand's class as in a preflop chart: higher rank first, then "s" for suited or "o"
        /// for offsuit, nothing for a pair ("AJs", "KQo", "77").
        /// </summary>
        public string AbbreviationAJs
        {
            get
            {
                var high = Cards.Max(x => x.Rank);
                var low = Cards.Min(x => x.Rank);
                if (high == low)
                    return new string(Card.RankChar(high), 2);
                return Card.RankChar(high).ToString() + Card.RankChar(low) + (Cards[0].Suit == Cards[1].Suit ? "s" : "o");
            }
        }

        public override string ToString()
        {
            return AbbreviationAhJs;
        }
    }
}
