/*
 * Keeps counters per bet-sizing option id in a list. Increment records one hand, AddData merges
 * another set into this one, and Clone merges into an empty set. Lookups scan the list, and an
 * entry is created the first time its id is seen.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat split by bet-sizing option (by id): cases, opportunities, profit and the hero's next
    /// actions for each.
    /// </summary>
    [ProtoContract]
    public class BetSizingDataSet
    {
        [ProtoMember(1)]
        public List<BetSizingStatData> Items = new List<BetSizingStatData>();

        public BetSizingStatData Get(int id)
        {
            return Items.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Opportunities are counted separately from cases, and profit and the hero's next action
        /// are added only when the hand is a case. For example, isCase and isOpp both true with
        /// profit 1.5 on a new id give Cases 1, Opps 1 and ActionProfit 1.5.
        /// </summary>
        public void Increment(int id, bool isCase, bool isOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            var item = Get(id);
            if (item == null)
                Items.Add(item = new BetSizingStatData { Id = id });

            item.Cases += isCase ? 1 : 0;
            item.Opps += isOpp ? 1 : 0;
            if (isCase)
            {
                item.ActionProfit += actionProfit;
                if (nextHerosAction != null)
                    item.GetNextHerosActions().Increment(nextHerosAction.Type);
            }
        }

        /// <summary>
        /// Merges this set into a new empty one, so the copy gets its own item and next-action
        /// objects.
        /// </summary>
        public BetSizingDataSet Clone()
        {
            return new BetSizingDataSet().AddData(this);
        }

        /// <summary>
        /// Sums counts and profit for ids both sets hold and appends entries for unseen ids; it
        /// returns this so calls can be chained.
        /// </summary>
        public BetSizingDataSet AddData(BetSizingDataSet other)
        {
            foreach (var otherItem in other.Items)
            {
                var item = Get(otherItem.Id);
                if (item == null)
                    Items.Add(item = new BetSizingStatData { Id = otherItem.Id });
                item.Cases += otherItem.Cases;
                item.Opps += otherItem.Opps;
                item.ActionProfit += otherItem.ActionProfit;
                if (otherItem.NextHerosActions != null)
                    item.GetNextHerosActions().AddData(otherItem.NextHerosActions);
            }

            return this;
        }
    }
}
