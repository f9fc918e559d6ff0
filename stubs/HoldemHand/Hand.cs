// Stand-in for the HoldemHand evaluator library (Keith Rule's hold'em hand evaluator, not served by
// any package registry): the members AllinEvHelper calls, doing real evaluation. A hand is a 52-bit
// mask, card bit = rank (0 = deuce .. 12 = ace) + 13 * suit (clubs, diamonds, hearts, spades).
using System;
using System.Collections.Generic;

namespace HoldemHand
{
    public class Hand
    {
        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";

        private static readonly Random Random = new Random();

        /// <summary>
        /// Reads cards written as rank and suit ("AhJs", "Ah Js 2c"); spaces are optional.
        /// </summary>
        public static ulong ParseHand(string hand)
        {
            ulong mask = 0;
            var text = hand.Replace(" ", "");
            if (text.Length % 2 != 0)
                throw new ArgumentException("Bad hand \"" + hand + "\"");

            for (var i = 0; i < text.Length; i += 2)
            {
                var rank = Ranks.IndexOf(char.ToUpperInvariant(text[i]));
                var suit = Suits.IndexOf(char.ToLowerInvariant(text[i + 1]));
                if (rank == -1 || suit == -1)
                    throw new ArgumentException("Bad card \"" + text.Substring(i, 2) + "\" in \"" + hand + "\"");
                mask |= 1UL << (rank + 13 * suit);
            }

            return mask;
        }

        /// <summary>
        /// The value of the best five-card hand in the mask (5 to 7 cards): a higher value is a
        /// better hand, equal values tie. Bits 20-23 hold the category (0 high card .. 8 straight
        /// flush), bits 0-19 the ranks that decide within it, four bits each.
        /// </summary>
        public static uint Evaluate(ulong cards)
        {
            var suitRanks = new int[4];
            var rankCounts = new int[13];
            for (var suit = 0; suit < 4; suit++)
            {
                suitRanks[suit] = (int)((cards >> (13 * suit)) & 0x1FFF);
                for (var rank = 0; rank < 13; rank++)
                    if ((suitRanks[suit] & (1 << rank)) != 0)
                        rankCounts[rank]++;
            }

            var allRanks = suitRanks[0] | suitRanks[1] | suitRanks[2] | suitRanks[3];

            var flushSuit = -1;
            for (var suit = 0; suit < 4; suit++)
                if (BitCount(suitRanks[suit]) >= 5)
                    flushSuit = suit;

            if (flushSuit >= 0)
            {
                var straightFlush = StraightTop(suitRanks[flushSuit]);
                if (straightFlush >= 0)
                    return Value(8, straightFlush);
            }

            var quads = Highest(rankCounts, 4, -1);
            if (quads >= 0)
                return Value(7, quads, TopRanks(allRanks & ~(1 << quads), 1));

            var trips = Highest(rankCounts, 3, -1);
            if (trips >= 0)
            {
                var pairForFull = Math.Max(Highest(rankCounts, 3, trips), Highest(rankCounts, 2, trips));
                if (pairForFull >= 0)
                    return Value(6, trips, pairForFull);
            }

            if (flushSuit >= 0)
                return Value(5, TopRanks(suitRanks[flushSuit], 5));

            var straight = StraightTop(allRanks);
            if (straight >= 0)
                return Value(4, straight);

            if (trips >= 0)
                return Value(3, trips, TopRanks(allRanks & ~(1 << trips), 2));

            var pair = Highest(rankCounts, 2, -1);
            if (pair >= 0)
            {
                var secondPair = Highest(rankCounts, 2, pair);
                if (secondPair >= 0)
                    return Value(2, pair, secondPair, TopRanks(allRanks & ~(1 << pair) & ~(1 << secondPair), 1));
                return Value(1, pair, TopRanks(allRanks & ~(1 << pair), 3));
            }

            return Value(0, TopRanks(allRanks, 5));
        }

        /// <summary>
        /// trials random hands of ncards cards each: the shared cards plus random cards that are
        /// neither shared nor dead.
        /// </summary>
        public static IEnumerable<ulong> RandomHands(ulong shared, ulong dead, int ncards, int trials)
        {
            var free = new List<int>();
            for (var card = 0; card < 52; card++)
                if (((shared | dead) & (1UL << card)) == 0)
                    free.Add(card);

            var toDeal = ncards - BitCount(shared);
            if (toDeal < 0 || toDeal > free.Count)
                throw new ArgumentException("Can't deal " + ncards + " cards");

            var deck = free.ToArray();
            for (var trial = 0; trial < trials; trial++)
            {
                var hand = shared;
                lock (Random)
                {
                    for (var i = 0; i < toDeal; i++)
                    {
                        var j = i + Random.Next(deck.Length - i);
                        var t = deck[i];
                        deck[i] = deck[j];
                        deck[j] = t;
                        hand |= 1UL << deck[i];
                    }
                }

                yield return hand;
            }
        }

        private static int BitCount(ulong mask)
        {
            var count = 0;
            for (; mask != 0; mask &= mask - 1)
                count++;
            return count;
        }

        private static int BitCount(int mask)
        {
            return BitCount((uint)mask);
        }

        /// <summary>
        /// The top rank of the best straight in the rank bits, the wheel counting as 5-high;
        /// -1 when there is none.
        /// </summary>
        private static int StraightTop(int ranks)
        {
            for (var top = 12; top >= 4; top--)
            {
                var need = 0x1F << (top - 4);
                if ((ranks & need) == need)
                    return top;
            }

            const int wheel = (1 << 12) | 0xF;
            return (ranks & wheel) == wheel ? 3 : -1;
        }

        private static int Highest(int[] rankCounts, int minCount, int except)
        {
            for (var rank = 12; rank >= 0; rank--)
                if (rank != except && rankCounts[rank] >= minCount)
                    return rank;
            return -1;
        }

        private static int[] TopRanks(int ranks, int count)
        {
            var result = new List<int>();
            for (var rank = 12; rank >= 0 && result.Count < count; rank--)
                if ((ranks & (1 << rank)) != 0)
                    result.Add(rank);
            return result.ToArray();
        }

        private static uint Value(int category, params object[] parts)
        {
            var ranks = new List<int>();
            foreach (var part in parts)
            {
                if (part is int single)
                    ranks.Add(single);
                else
                    ranks.AddRange((int[])part);
            }

            uint value = (uint)category << 20;
            for (var i = 0; i < 5; i++)
                value |= (uint)((i < ranks.Count ? ranks[i] + 1 : 0) << (16 - 4 * i));
            return value;
        }
    }
}
