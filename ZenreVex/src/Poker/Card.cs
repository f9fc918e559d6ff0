/*
 * Represents a playing card read from a two-character abbreviation. TryRead is the single
 * validator: the constructor throws when it fails, and TryParse returns false instead of throwing.
 * Abbreviation, RankChar and SuitChar rebuild the text, always as an upper-case rank and a
 * lower-case suit. Equality and hashing both compare rank and suit only.
 */
using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// One playing card, written as rank then suit: "Ah", "Td", "2c". Rank runs 2..14 (ace high).
    /// </summary>
    public class Card
    {
        public int Rank { get; private set; }

        public Suits Suit { get; private set; }

        public Card(string abbreviation)
        {
            // For example, "Td" gives rank 10 and Suits.Diamonds, while "Tx" or "T" throws an
            // ArgumentException.
            if (!TryRead(abbreviation, out var rank, out var suit))
                throw new ArgumentException(string.Format("Can't read card \"{0}\"", abbreviation));
            Rank = rank;
            Suit = suit;
        }

        /// <summary>
        /// Two characters: the rank letter and the lower-case suit letter.
        /// </summary>
        public string Abbreviation
        {
            get { return RankChar(Rank).ToString() + SuitChar(Suit); }
        }

        public static bool TryParse(string abbreviation, out Card card)
        {
            card = null;
            if (!TryRead(abbreviation, out _, out _))
                return false;
            card = new Card(abbreviation);
            return true;
        }

        public static char RankChar(int rank)
        {
            // The rank must be in 2..14, because any other value indexes outside the string and
            // throws.
            return "23456789TJQKA"[rank - 2];
        }

        public static char SuitChar(Suits suit)
        {
            switch (suit)
            {
                case Suits.Hearts: return 'h';
                case Suits.Spades: return 's';
                case Suits.Clubs: return 'c';
                // Any suit other than hearts, spades or clubs is written as 'd'.
                default: return 'd';
            }
        }

        private static bool TryRead(string abbreviation, out int rank, out Suits suit)
        {
            rank = 0;
            suit = Suits.Diamonds;
            if (abbreviation == null || abbreviation.Length != 2)
                return false;

            // Reading is case-insensitive, so "td" and "TD" both give rank 10. An unknown rank
            // letter makes IndexOf return -1, which leaves rank at 1.
            rank = "23456789TJQKA".IndexOf(char.ToUpperInvariant(abbreviation[0])) + 2;
            switch (char.ToLowerInvariant(abbreviation[1]))
            {
                case 'h': suit = Suits.Hearts; break;
                case 's': suit = Suits.Spades; break;
                case 'c': suit = Suits.Clubs; break;
                case 'd': suit = Suits.Diamonds; break;
                default: return false;
            }
            // This rejects that rank of 1. It is reached only after a valid suit letter, so "Xd"
            // fails here and "Aq" fails at the suit switch.
            return rank >= 2;
        }

        public override bool Equals(object obj)
        {
            return obj is Card other && other.Rank == Rank && other.Suit == Suit;
        }

        public override int GetHashCode()
        {
            // This is built from the same two fields Equals compares, so equal cards always hash
            // alike.
            return Rank * 4 + (int)Suit;
        }

        public override string ToString()
        {
            return Abbreviation;
        }
    }
}
