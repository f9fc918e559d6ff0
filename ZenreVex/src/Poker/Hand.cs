/*
 * Holds the per-player tournament results recorded with a hand (rebuys, leaving, place, prize,
 * bounty) and a fixed description of a special tournament by name, buy-in, rake, currency and MTT
 * flag.
 */
#region Usings

using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;

#endregion

namespace ZenreVex.Poker
{
    public class PlayerHandTournamentInfo
    {
        public bool DidRebuy { get; set; }
        public bool DidDoubleRebuy { get; set; }
        public double RebuyAmount { get; set; }
        public bool LeftTournament { get; set; }
        public int Place { get; set; }
        public double Prize { get; set; }
        public double Bounty { get; set; }

        /// <summary>
        /// A double rebuy counts only when DidRebuy is also set: DidRebuy false gives 0 whatever
        /// DidDoubleRebuy holds, true gives 1, or 2 with DidDoubleRebuy.
        /// </summary>
        public int RebuysCount
        {
            get
            {
                if (!DidRebuy) return 0;
                return DidDoubleRebuy ? 2 : 1;
            }
        }
    }

    public class SpecialTournamentInfo
    {
        public string Name;
        public double BuyIn;
        public double Rake;
        public Currencies Currency;
        public bool IsMtt;

        /// <summary>
        /// IsMtt is not set here and stays false unless assigned afterwards.
        /// </summary>
        public SpecialTournamentInfo(string name, double buyIn, double rake, Currencies currency)
        {
            Name = name;
            BuyIn = buyIn;
            Rake = rake;
            Currency = currency;
        }
    }
}
