/*
 * Extension that buckets a player count into the PlayersCountOnFlop categories, with every count
 * above three sharing FourOrMore.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class PlayersCountOnFlopHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayersCountOnFlop ToPlayersCountOnFlop(this int playersCount)
        {
            if (playersCount == 0)
            {
                return PlayersCountOnFlop.None;
            }
            if (playersCount == 2)
            {
                return PlayersCountOnFlop.Two;
            }
            if (playersCount == 3)
            {
                return PlayersCountOnFlop.Three;
            }
            if (playersCount > 3)
            {
                return PlayersCountOnFlop.FourOrMore;
            }
            // Reached for 1 and for negative counts, since a street is either not seen (0) or has
            // at least two players.
            throw new InvalidOperationException($"playersCount on street can't be {playersCount}");
        }
    }
}
