using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.Filters;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Checks hands against one filter for a player, by the filter's own reading (Filter.Hits and
    /// Filter.Reaches): reaching the filter's decision with all else matched is the opportunity, a hand
    /// that hits the filter the case. The proxies of FilterCheckProxyProvider are renewed when their
    /// filter is saved or deleted.
    /// </summary>
    public class FilterCheckProxy
    {
        public readonly int FilterId;

        private Filter filter;

        public FilterCheckProxy(int filterId)
        {
            FilterId = filterId;
        }

        public FilterCheckProxy(Filter filter)
        {
            FilterId = filter.Id;
            this.filter = filter;
        }

        public Filter Filter
        {
            get { return filter ?? (filter = FilterId.GetFilter()); }
        }

        /// <summary>
        /// The filter is read again on the next check.
        /// </summary>
        public void Renew()
        {
            filter = null;
        }

        public CheckFilterData Check(Hand hand, PlayerInHand player)
        {
            var filter = Filter;
            var result = new CheckFilterData { Filter = filter, Hand = hand, PlayerInHand = player };
            ActionInHand decision;
            if (filter == null || !filter.Reaches(hand, player.Nickname, out decision))
                return result;

            var hit = filter.Hits(hand, player.Nickname);
            result.HitCaseOpp = new HitCaseOpp { Hit = hit, Case = hit, Opp = true };
            result.IsPreflopFilter = filter.IsPreflopFilter();
            result.LastHerosActionTypeInFilter = filter.GetLastPlayersAction()?.Type;
            if (decision != null && decision.Nickname == player.Nickname)
            {
                result.HitedAction = decision;
                result.HitedActionType = decision.Type;
                result.NextHerosAction = hand.GetAllActions().SkipWhile(x => x != decision).Skip(1).FirstOrDefault(x => x.Nickname == player.Nickname);
                result.NextHerosActionType = result.NextHerosAction?.Type;
                result.NextVillainsAction = hand.GetStreetData(decision.Street).Actions.SkipWhile(x => x != decision).Skip(1).FirstOrDefault(x => x.Nickname != player.Nickname && x.Type != ActionTypes.Fold);
                result.NextVillainsActionType = result.NextVillainsAction?.Type;
            }

            if (hit && hand.BBAmount > 0)
                result.ActionProfit = player.AmountWonInHand / hand.BBAmount;

            return result;
        }
    }
}
