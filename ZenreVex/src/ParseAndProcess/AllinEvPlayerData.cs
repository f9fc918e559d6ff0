/*
 * Data passed into and out of the all-in EV calculation: per-player cards and results, and per-pot
 * size, contenders and board.
 */
using Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class AllinEvPlayerData
    {
        public string Nickname;

        public PocketCards Cards;

        public double AllinEv;

        public double WinChance;

        /// <summary>
        /// Hole-card bitmask, overwritten by CalculateAllinEv from Cards.
        /// </summary>
        public ulong CardsNum;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0} : {1}; {2}%", Nickname, AllinEv, WinChance);
        }
    }

    public class SidePotData
    {
        public double PotSize;

        /// <summary>
        /// Nicknames matched against AllinEvPlayerData.Nickname.
        /// </summary>
        public List<string> Pretenders;

        /// <summary>
        /// May be null when there is no board; otherwise it is parsed as a card string.
        /// </summary>
        public string Board;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0};{1}", PotSize, Pretenders.AggregateToStr(";"));
        }
    }
}
