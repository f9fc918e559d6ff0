using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of a postflop stat with the filter groups each hit.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public List<PostflopCellHandData> Hands = new List<PostflopCellHandData>();

        /// <summary>
        /// Adds the hand, or with insert false takes it out again.
        /// </summary>
        public void AddHand(int handId, List<int> hitedGroups, bool insert, bool isVsHero, List<byte> hitedBoardGroups, ushort dateHash, int betSizingId, double actionProfit)
        {
            if (!insert)
            {
                Hands.RemoveAll(x => x.HandId == handId && x.BetSizingId == betSizingId);
                return;
            }

            Hands.Add(new PostflopCellHandData
            {
                HandId = handId,
                GroupsIds = new List<int>(hitedGroups),
                IsVsHero = isVsHero,
                BoardGroups = hitedBoardGroups == null ? new List<byte>() : new List<byte>(hitedBoardGroups),
                DateHash = dateHash,
                BetSizingId = betSizingId,
                ActionProfit = actionProfit
            });
        }

        public bool IsEmpty()
        {
            return Hands.Count == 0;
        }

        public PostflopDiagramDataMemoryLight Clone()
        {
            return new PostflopDiagramDataMemoryLight().AddData(this);
        }

        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight other)
        {
            Hands.AddRange(other.Hands.Select(x => x.Clone()));
            return this;
        }

        /// <summary>
        /// The hands of each of the groups (in the order given, or by hands count when sorted) that
        /// pass the hand filter.
        /// </summary>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupsIds, Func<PostflopCellHandData, bool> handFilter, bool toSort)
        {
            var proxy = new PostflopDiagramDataProxy();
            foreach (var groupId in groupsIds)
            {
                proxy.Groups.Add(new KeyValuePair<int, List<PostflopCellHandData>>(
                    groupId,
                    Hands.Where(x => x.GroupsIds.Contains(groupId) && (handFilter == null || handFilter(x))).ToList()));
            }

            if (toSort)
                proxy.Groups = proxy.Groups.OrderByDescending(x => x.Value.Count).ToList();

            return proxy;
        }
    }
}
