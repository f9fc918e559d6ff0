using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView.Filters
{
    /// <summary>
    /// What a filter's views read from its pattern.
    /// </summary>
    public static class FilterExtensions
    {
        /// <summary>
        /// The player's last action in the filter: the last player's action over the streets in order
        /// (FilterCheckProxy's LastHerosActionTypeInFilter).
        /// </summary>
        public static ActionInFilter GetLastPlayersAction(this Filter filter)
        {
            return filter.Streets.OrderBy(x => x.Street).SelectMany(x => x.Actions.Where(a => a.IsPlayersAction)).LastOrDefault();
        }

        /// <summary>
        /// Whether the player's last action in the filter is a raise.
        /// </summary>
        public static bool IsLastPlayersActionRaise(this Filter filter)
        {
            var decision = filter.GetLastPlayersAction();
            return decision != null && decision.Type == ActionTypes.Raise;
        }
    }
}
