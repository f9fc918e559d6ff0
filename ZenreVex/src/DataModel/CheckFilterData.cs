using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The result of checking one hand against one filter for one player, which StatData.Update adds
    /// to the player's stat.
    /// </summary>
    public class CheckFilterData
    {
        public Filter Filter;

        public Hand Hand;

        public PlayerInHand PlayerInHand;

        public HitCaseOpp HitCaseOpp;

        /// <summary>
        /// The player's action that the filter's last player action matched (or would have).
        /// </summary>
        public ActionInHand HitedAction;

        public ActionTypes HitedActionType = ActionTypes.None;

        public ActionTypes? LastHerosActionTypeInFilter;

        public bool IsPreflopFilter;

        public bool IsVsHero;

        public double ActionProfit;

        public List<int> HitedGroups;

        public List<byte> HitedBoardGroups;

        public ActionInHand NextHerosAction;

        public ActionTypes? NextHerosActionType;

        public ActionInHand NextVillainsAction;

        public ActionTypes? NextVillainsActionType;

        public int DaysToKeepExtraStat;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();
    }
}
