/*
 * Describes a game's stakes as cash-limit, no-limit or tournament flags with cent amounts, and
 * orders instances by the single number LimitValue returns. Both CompareTo overloads go through
 * it, so comparing an instance with no flag set throws.
 */
using System;
using Common;

namespace ZenreVex.Poker
{
    public class LimitInfo : IComparable<LimitInfo>, IComparable
    {
        public bool IsLimitCash;
        public bool IsNoLimitCash;

        public bool IsTourney;
        public int BbInCents;
        public int BuyInInCents;

        public int CompareTo(LimitInfo other)
        {
            return LimitValue().CompareTo(other.LimitValue());
        }

        public double LimitValue()
        {
            // Flags are tested in order, so the first one set wins; a 500-cent limit big blind
            // scores 200, and a 1000-cent buy-in scores 20.
            if (IsLimitCash)
                return BbInCents/2.5;
            if (IsNoLimitCash)
                return BbInCents;
            if (IsTourney)
                return BuyInInCents/50.0;

            throw new InvalidOperationException("Can't get limit value");
        }

        public int CompareTo(object obj)
        {
            var another = obj.Cast<LimitInfo>();

            return CompareTo(another);
        }

        public override string ToString()
        {
            if (IsTourney)
                return "Tourney " + BuyInInCents;

            if (IsLimitCash)
                return "Limit " + BuyInInCents;

            if (IsNoLimitCash)
                return "NL " + BbInCents;

            return "Undefined";
        }
    }
}
