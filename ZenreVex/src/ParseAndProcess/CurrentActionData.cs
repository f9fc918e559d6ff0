/*
 * Plain data holder with no behaviour, grouping a player-in-hand reference with four amounts.
 */
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess
{
    public class CurrentActionData
    {
        public double InitialStacksizeOnStreet;

        public PlayerInHand Player;

        public double UncalledBet;

        public double BetAmount;

        public double Stacksize;
    }
}
