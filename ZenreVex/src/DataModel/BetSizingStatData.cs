/*
 * Holds the counters for one bet-sizing option id, with the next-action data created only when
 * first needed.
 */
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat for one bet-sizing option of a filter.
    /// </summary>
    [ProtoContract]
    public class BetSizingStatData
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public int Cases;

        [ProtoMember(3)]
        public int Opps;

        [ProtoMember(4)]
        public double ActionProfit;

        [ProtoMember(5)]
        public NextActionStatData NextHerosActions;

        /// <summary>
        /// Creates the data on first use, so an item with no cases keeps it null.
        /// </summary>
        public NextActionStatData GetNextHerosActions()
        {
            return NextHerosActions ?? (NextHerosActions = new NextActionStatData());
        }
    }
}
