/*
 * Converts card text to values. Single rank symbols become numbers from 2 to 14 with the ace high,
 * and strings of concatenated two-character cards become Card lists. The rank converters and
 * GetCards throw ArgumentException on bad input, while TryReadCards reports failure through its
 * return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class CardExtentions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToCardRank(this char rankAbbreviation)
        {
            switch (rankAbbreviation)
            {
                case 'A':
                    return 14;
                case 'K':
                    return 13;
                case 'Q':
                    return 12;
                case 'J':
                    return 11;
                case 'T':
                    return 10;
                case '9':
                    return 9;
                case '8':
                    return 8;
                case '7':
                    return 7;
                case '6':
                    return 6;
                case '5':
                    return 5;
                case '4':
                    return 4;
                case '3':
                    return 3;
                case '2':
                    return 2;
                default:
                    throw new ArgumentException(string.Format("Can't convert \"{0}\" to cards rank", rankAbbreviation));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToCardRank(this string rankAbbreviation)
        {
            switch (rankAbbreviation)
            {
                case "A":
                    return 14;
                case "K":
                    return 13;
                case "Q":
                    return 12;
                case "J":
                    return 11;
                case "T":
                    return 10;
                case "9":
                    return 9;
                case "8":
                    return 8;
                case "7":
                    return 7;
                case "6":
                    return 6;
                case "5":
                    return 5;
                case "4":
                    return 4;
                case "3":
                    return 3;
                case "2":
                    return 2;
                default:
                    throw new ArgumentException(string.Format("Can't convert \"{0}\" to cards rank", rankAbbreviation));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Card> GetCards(this string str)
        {
            List<Card> cards = new List<Card>();
            try
            {
                // Steps by two because each card takes two characters, e.g. "AhKs" gives "Ah" then
                // "Ks".
                for (int i = 0; i < str.Length; i += 2)
                    cards.Add(new Card(str.Substring(i, 2)));
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as ArgumentException with the original as inner
                // exception. This includes a Card constructor error or an odd-length string whose
                // last Substring runs past the end.
                throw new ArgumentException(string.Format("Can't read cards from \"{0}\"", str), ex);
            }
            return cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryReadCards(this string str, out List<Card> cards)
        {
            // Set before parsing so a false return leaves cards null.
            cards = null;

            List<Card> cardsInternal = new List<Card>();

            Card card;
            for (int i = 0; i < str.Length; i += 2)
            {
                if (Card.TryParse(str.Substring(i, 2), out card))
                {
                    cardsInternal.Add(card);
                }
                else
                {
                    // Stops at the first chunk Card.TryParse rejects; cards read before it are
                    // dropped.
                    return false;
                }
            }

            // An empty string skips the loop and yields true with an empty list.
            cards = cardsInternal;

            return true;
        }
    }
}
