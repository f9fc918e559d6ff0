using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of a preflop stat by starting-hand cell, and how often a raise or a call was made
    /// where it was possible.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public List<PreflopCellHandData> Hands = new List<PreflopCellHandData>();

        [ProtoMember(2)]
        public int RaiseCases;

        [ProtoMember(3)]
        public int RaiseOpps;

        [ProtoMember(4)]
        public int CallCases;

        [ProtoMember(5)]
        public int CallOpps;

        /// <summary>
        /// Adds the hand to its cell, or with insert false takes it out again.
        /// </summary>
        public void AddHand(PocketCards pocketCards, int handId, bool insert, bool isVsHero, ushort dateHash, bool isRaise, int betSizingId, double actionProfit)
        {
            if (!insert)
            {
                Hands.RemoveAll(x => x.HandId == handId && x.BetSizingId == betSizingId);
                return;
            }

            Hands.Add(new PreflopCellHandData
            {
                CellNmb = pocketCards.GetPreflopCellNmb(),
                HandId = handId,
                IsVsHero = isVsHero,
                DateHash = dateHash,
                IsRaise = isRaise,
                BetSizingId = betSizingId,
                ActionProfit = actionProfit
            });
        }

        public void IncrementRaiseStat(bool isRaise)
        {
            RaiseCases += isRaise ? 1 : 0;
            RaiseOpps++;
        }

        public void IncrementCallStat(bool isCall)
        {
            CallCases += isCall ? 1 : 0;
            CallOpps++;
        }

        /// <summary>
        /// The hands by cell, raised and called apart, in the order they were added. A hand is
        /// recorded once per bet-sizing id (StatData), so with distinctHands each hand counts once
        /// in its cell; an actionNumber other than 0 keeps the hands of that bet-sizing id only.
        /// The cell data holds no postflop actions, so isPostflop and postflopActions select
        /// nothing here.
        /// </summary>
        public PreflopDiagramDataProxy GetDataProxy(bool isPostflop, int actionNumber, bool distinctHands, bool[] postflopActions)
        {
            var proxy = new PreflopDiagramDataProxy();
            foreach (var hand in Hands)
            {
                if (actionNumber != 0 && hand.BetSizingId != actionNumber)
                    continue;

                var cells = hand.IsRaise ? proxy.RaiseHands : proxy.CallHands;
                if (!cells.TryGetValue((byte)hand.CellNmb, out var ids))
                    cells.Add((byte)hand.CellNmb, ids = new List<int>());
                if (!distinctHands || !ids.Contains(hand.HandId))
                    ids.Add(hand.HandId);
            }

            return proxy;
        }

        public bool IsEmpty()
        {
            return Hands.Count == 0;
        }

        public PreflopDiagramDataMemoryLight Clone()
        {
            return new PreflopDiagramDataMemoryLight().AddData(this);
        }

        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight other)
        {
            Hands.AddRange(other.Hands.Select(x => x.Clone()));
            RaiseCases += other.RaiseCases;
            RaiseOpps += other.RaiseOpps;
            CallCases += other.CallCases;
            CallOpps += other.CallOpps;
            return this;
        }
    }
}
