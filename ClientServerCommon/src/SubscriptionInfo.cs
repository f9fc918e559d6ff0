/*
 * Protobuf contract for a subscription's state and caps, plus checks that test a table's limit
 * against the matching cap and compare two subscriptions. WithMaxLimits builds an instance whose
 * three caps are all int.MaxValue.
 */
using System;

using Common;

using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    public class SubscriptionInfo : IEquatable<SubscriptionInfo>
    {
        [ProtoMember( 1 )]
        public bool IsActive;

        [ProtoMember( 2 )]
        public DateTime DateEnds;

        [ProtoMember( 3 )]
        public int NlCashMaxBb;

        [ProtoMember( 4 )]
        public int LimCashMaxBb;

        [ProtoMember( 5 )]
        public int MaxBuyIn;

        [ProtoMember( 6 )]
        public bool IsUnlimited;

        [ProtoMember( 7 )]
        public bool IsBoundToNickname;

        [ProtoMember( 8 )]
        public bool IsRangeResearchEnabled;

        [ProtoMember( 9 )]
        public bool IsDecisionAnalysisEnabled;

        /// <summary>
        /// The tourney flag wins over isLimit: with isTourney and isLimit both true, only MaxBuyIn
        /// is compared. Equality counts as covered, so a cap of 100 covers limit 100.
        /// </summary>
        public bool CoversLimits( int limit, bool isTourney, bool isLimit )
        {
            if ( isTourney ) {
                return this.MaxBuyIn >= limit;
            }

            if ( isLimit ) {
                return this.LimCashMaxBb >= limit;
            }

            return this.NlCashMaxBb >= limit;
        }

        /// <summary>
        /// daysLeft of 0 or less gives an inactive subscription whose end date is now or in the
        /// past; IsUnlimited and the feature flags stay false.
        /// </summary>
        public static SubscriptionInfo WithMaxLimits( int daysLeft )
        {
            return new SubscriptionInfo
            {
                IsActive = daysLeft > 0,
                DateEnds = DateTime.Now.AddDays( daysLeft ),
                LimCashMaxBb = int.MaxValue,
                MaxBuyIn = int.MaxValue,
                NlCashMaxBb = int.MaxValue
            };
        }

        /// <summary>
        /// The three feature flags and IsBoundToNickname are not compared, and end dates only need
        /// to pass AlmostEqual with tolerance 1 rather than match exactly.
        /// </summary>
        public bool Equals( SubscriptionInfo other )
        {
            return this.IsActive == other.IsActive
                   && this.DateEnds.AlmostEqual( other.DateEnds, 1 )
                   && this.NlCashMaxBb == other.NlCashMaxBb
                   && this.LimCashMaxBb == other.LimCashMaxBb
                   && this.MaxBuyIn == other.MaxBuyIn
                   && this.IsUnlimited == other.IsUnlimited;
        }
    }

    /// <summary>
    /// Holds the same three caps as SubscriptionInfo, without serialization attributes.
    /// </summary>
    public class SubscriptionLimits
    {
        public int NoLimitCashMaxBb;
        public int LimitCashMaxBb;
        public int MaxBuyin;
    }
}
