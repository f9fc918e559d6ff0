/*
 * Approximates rake as 4.5% of the pot capped at 3, and returns how much of that a newly added
 * amount incurs given what the pot already held.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class RakeHelper
    {
        static double _perc;

        static double _cap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RakeHelper()
        {
            _perc = 0.045;
            _cap = 3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRakeApprox(double curPot, double potDelta)
        {
            // Rake already charged on the pot before this addition.
            var curRake = (curPot - potDelta) * _perc;

            var delta = potDelta * _perc;
            if (curRake >= _cap)
                return 0;
            else
            {
                // Example: curPot 80 and potDelta 20 give curRake 2.7 and delta 0.9; 3.6 passes
                // the cap, so 0.3 is returned. With curPot 60 it is 1.8 + 0.9 = 2.7, returning
                // 0.9.
                if (curRake + delta >= _cap)
                {
                    return _cap - curRake;
                }
                else
                    return delta;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRakeApprox(double pot)
        {
            // With the whole pot as the delta, no earlier rake exists, so the whole pot's rake is
            // returned, capped.
            return GetRakeApprox(pot, pot);
        }
    }
}
