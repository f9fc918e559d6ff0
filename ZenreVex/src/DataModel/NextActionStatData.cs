using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How often each action type followed: per type, the times it was taken (cases) and the times it
    /// was taken or possible (opportunities).
    /// </summary>
    [ProtoContract]
    public class NextActionStatData
    {
        [ProtoMember(1)]
        public Dictionary<ActionTypes, int> Cases = new Dictionary<ActionTypes, int>();

        [ProtoMember(2)]
        public Dictionary<ActionTypes, int> Opps = new Dictionary<ActionTypes, int>();

        /// <summary>
        /// A taken action counts as a case and an opportunity; a possible one only as an opportunity.
        /// </summary>
        public void Increment(ActionTypes type, bool isCase = true)
        {
            if (isCase)
                Cases[type] = GetCases(type) + 1;
            Opps[type] = GetOpps(type) + 1;
        }

        public int GetCases(ActionTypes type)
        {
            int value;
            return Cases.TryGetValue(type, out value) ? value : 0;
        }

        public int GetOpps(ActionTypes type)
        {
            int value;
            return Opps.TryGetValue(type, out value) ? value : 0;
        }

        public NextActionStatData Clone()
        {
            return new NextActionStatData().AddData(this);
        }

        public NextActionStatData AddData(NextActionStatData other)
        {
            foreach (var pair in other.Cases)
                Cases[pair.Key] = GetCases(pair.Key) + pair.Value;
            foreach (var pair in other.Opps)
                Opps[pair.Key] = GetOpps(pair.Key) + pair.Value;
            return this;
        }
    }
}
