/*
 * Holds action profit figures: one class carries a profit, its dispersion and per-hand profits,
 * while ActionProfitHandCount keeps a running total and hand count whose ratio is the average.
 */
using ZenreVex.Hud;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public class ActionProfitData
    {
        public double ActionProfit;
        public double Dispersion;
        public List<double> ProfitByHands;
    }

    public class ActionProfitHandCount
    {
        public double TotalActionProfit;
        public int HandsCount;

        public double ActionProfitAverage
        {
            // With HandsCount at zero this is floating-point division and yields NaN or infinity
            // instead of throwing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TotalActionProfit / HandsCount; }
        }

        /// <summary>
        /// Returns the same instance so calls chain: Increment(2).Increment(4) gives total 6, count
        /// 2, average 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionProfitHandCount Increment(double actionProfit)
        {
            TotalActionProfit += actionProfit;
            HandsCount++;

            return this;
        }
    }
}
