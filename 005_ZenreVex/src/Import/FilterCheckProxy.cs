using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Checks hands against one filter for a player. A street's actions in the filter are a pattern
    /// that the street's actions must follow in order: a player's action (IsPlayersAction) is the
    /// checked player's next action, any other is the next action of another player of that type
    /// (and position). The filter's last player action is the decision: reaching it is the
    /// opportunity, making it the case. A filter without player actions gives an opportunity in every
    /// hand whose options it passes, and a case where its actions happened.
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

        public CheckFilterData Check(Hand hand, PlayerInHand player)
        {
            var result = new CheckFilterData { Filter = Filter, Hand = hand, PlayerInHand = player };
            if (Filter == null || !HitsHandOptions(Filter.HandOptions, hand, player))
                return result;

            var streets = Filter.Streets.OrderBy(x => x.Street).ToList();
            var decision = streets.SelectMany(x => x.Actions.Where(a => a.IsPlayersAction).Select(a => new { Street = x, Action = a })).LastOrDefault();

            if (Filter.IsStreetsOR)
            {
                foreach (var street in streets)
                {
                    var streetResult = CheckStreet(hand, player, street, street.Actions.LastOrDefault(a => a.IsPlayersAction), result);
                    result.HitCaseOpp.Opp |= streetResult.Opp;
                    result.HitCaseOpp.Case |= streetResult.Case;
                    result.HitCaseOpp.Hit |= streetResult.Hit;
                }

                if (streets.Count == 0)
                    result.HitCaseOpp = new HitCaseOpp { Hit = true, Case = true, Opp = true };
                if (decision == null)
                    result.HitCaseOpp.Opp = true;
            }
            else
            {
                var hitCaseOpp = new HitCaseOpp { Hit = true, Case = true, Opp = true };
                foreach (var street in streets)
                {
                    var isDecisionStreet = decision != null && decision.Street == street;
                    var streetResult = CheckStreet(hand, player, street, isDecisionStreet ? decision.Action : null, result);
                    if (isDecisionStreet)
                    {
                        hitCaseOpp.Opp &= streetResult.Opp;
                        hitCaseOpp.Case &= streetResult.Case;
                        hitCaseOpp.Hit &= streetResult.Hit;
                    }
                    else if (!streetResult.Hit)
                    {
                        // Before the decision a street must follow its pattern fully; after it, a
                        // street that does not takes away the case only.
                        if (decision != null && street.Street < decision.Street.Street)
                            hitCaseOpp = new HitCaseOpp();
                        else
                            hitCaseOpp.Case = hitCaseOpp.Hit = false;
                    }
                }

                result.HitCaseOpp = hitCaseOpp;
            }

            if (decision != null)
            {
                result.LastHerosActionTypeInFilter = decision.Action.Type;
                result.IsPreflopFilter = decision.Street.Street == Streets.Preflop;
            }
            else
            {
                result.IsPreflopFilter = streets.All(x => x.Street == Streets.Preflop);
            }

            if (result.HitCaseOpp.Case && hand.BBAmount > 0)
                result.ActionProfit = player.AmountWonInHand / hand.BBAmount;

            return result;
        }

        /// <summary>
        /// Follows one street's pattern; decisionAction is the filter's last player action when it
        /// is on this street. Sets the hit action and the next actions on the result.
        /// </summary>
        private static HitCaseOpp CheckStreet(Hand hand, PlayerInHand player, StreetFilterOptions options, ActionInFilter decisionAction, CheckFilterData result)
        {
            var actions = hand.GetStreetData(options.Street)?.Actions ?? new List<ActionInHand>();
            var cursor = -1;
            var hitCaseOpp = new HitCaseOpp { Opp = decisionAction == null, Case = true, Hit = true };
            var decisionReached = false;

            foreach (var actionInFilter in options.Actions)
            {
                int index;
                if (actionInFilter.IsPlayersAction)
                {
                    index = actions.FindIndex(cursor + 1, x => x.Nickname == player.Nickname);
                    if (index < 0 || !HitsPosition(actionInFilter, player.Position))
                        return decisionReached ? Miss(hitCaseOpp) : new HitCaseOpp();

                    var action = actions[index];
                    var matches = action.Type == actionInFilter.Type && HitsParameters(actionInFilter, action, hand);
                    if (actionInFilter == decisionAction)
                    {
                        decisionReached = true;
                        hitCaseOpp.Opp = true;
                        result.HitedAction = action;
                        result.HitedActionType = action.Type;
                        result.NextHerosAction = actions.Skip(index + 1).FirstOrDefault(x => x.Nickname == player.Nickname)
                            ?? hand.GetAllActions().SkipWhile(x => x != action).Skip(1).FirstOrDefault(x => x.Nickname == player.Nickname);
                        result.NextHerosActionType = result.NextHerosAction?.Type;
                        result.NextVillainsAction = actions.Skip(index + 1).FirstOrDefault(x => x.Nickname != player.Nickname && x.Type != ActionTypes.Fold);
                        result.NextVillainsActionType = result.NextVillainsAction?.Type;
                        if (!matches)
                            return Miss(hitCaseOpp);
                    }
                    else if (!matches)
                    {
                        return decisionReached ? Miss(hitCaseOpp) : new HitCaseOpp();
                    }
                }
                else
                {
                    index = actions.FindIndex(cursor + 1, x => x.Nickname != player.Nickname && x.Type == actionInFilter.Type &&
                        HitsPosition(actionInFilter, hand.GetPlayer(x.Nickname)?.Position ?? Positions.None) && HitsParameters(actionInFilter, x, hand));
                    if (index < 0)
                        return decisionReached ? Miss(hitCaseOpp) : new HitCaseOpp();
                }

                cursor = index;
            }

            return hitCaseOpp;
        }

        private static HitCaseOpp Miss(HitCaseOpp hitCaseOpp)
        {
            hitCaseOpp.Case = false;
            hitCaseOpp.Hit = false;
            return hitCaseOpp;
        }

        private static bool HitsPosition(ActionInFilter actionInFilter, Positions position)
        {
            return actionInFilter.Positions == Positions.None || (actionInFilter.Positions & position) != 0;
        }

        /// <summary>
        /// The action parameters that the build checks: all-in only or excluded, whether a raise was
        /// possible, and the amount in big blinds.
        /// </summary>
        private static bool HitsParameters(ActionInFilter actionInFilter, ActionInHand action, Hand hand)
        {
            var pars = actionInFilter.Pars;
            if (pars.ContainsKey(ActionParameters.OnlyAllin) && !action.IsAllin)
                return false;
            if (pars.ContainsKey(ActionParameters.ExcludeAllin) && action.IsAllin)
                return false;
            if (pars.ContainsKey(ActionParameters.IsRaisePossible) && !action.IsRaisePossible)
                return false;
            if (hand.BBAmount > 0 && !InRange(pars, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight, action.Amount / hand.BBAmount))
                return false;
            return true;
        }

        /// <summary>
        /// The hand options that the build checks: the big blind, the chip sum, the ante and the
        /// number of players in ranges, zoom, and the player on a blind.
        /// </summary>
        private static bool HitsHandOptions(Dictionary<HandOptionParameters, double> options, Hand hand, PlayerInHand player)
        {
            if (!InRange(options, HandOptionParameters.BBLeft, HandOptionParameters.BBRight, hand.BBAmount) ||
                !InRange(options, HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight, hand.Chipsum) ||
                !InRange(options, HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight, hand.Ante) ||
                !InRange(options, HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight, hand.Players.Count))
                return false;
            if (options.ContainsKey(HandOptionParameters.IsZoom) && !hand.IsZoom)
                return false;
            if (options.ContainsKey(HandOptionParameters.HeroOnBb) && player.Position != Positions.BB)
                return false;
            if (options.ContainsKey(HandOptionParameters.HeroOnSB) && player.Position != Positions.SB)
                return false;
            if (options.ContainsKey(HandOptionParameters.HeroOnSBOrBB) && player.Position != Positions.SB && player.Position != Positions.BB)
                return false;
            if (options.ContainsKey(HandOptionParameters.SomebodyPostedBlindsOutOfQueue) && !hand.SomebodyPostedBbOutOfQueue)
                return false;
            return true;
        }

        private static bool InRange<TKey>(Dictionary<TKey, double> pars, TKey left, TKey right, double value)
        {
            double bound;
            if (pars.TryGetValue(left, out bound) && value < bound)
                return false;
            if (pars.TryGetValue(right, out bound) && value > bound)
                return false;
            return true;
        }
    }
}
