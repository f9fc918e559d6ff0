using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Maps a stored action type to the editor's choice and back.
    /// </summary>
    public static class FilterActionTypesHelper
    {
        /// <summary>
        /// ActionTypes.None, whoever acts, is shown as Any; the player's flag is kept by the caller.
        /// </summary>
        public static FilterActionTypes GetType(ActionTypes type, bool isPlayersAction)
        {
            switch (type)
            {
                case ActionTypes.Fold: return FilterActionTypes.Fold;
                case ActionTypes.Call: return FilterActionTypes.Call;
                case ActionTypes.Raise: return FilterActionTypes.Raise;
                case ActionTypes.Check: return FilterActionTypes.Check;
                case ActionTypes.Bet: return FilterActionTypes.Bet;
                default: return FilterActionTypes.Any;
            }
        }

        public static ActionTypes GetActionType(FilterActionTypes type)
        {
            switch (type)
            {
                case FilterActionTypes.Fold: return ActionTypes.Fold;
                case FilterActionTypes.Call: return ActionTypes.Call;
                case FilterActionTypes.Raise: return ActionTypes.Raise;
                case FilterActionTypes.Check: return ActionTypes.Check;
                case FilterActionTypes.Bet: return ActionTypes.Bet;
                default: return ActionTypes.None;
            }
        }
    }
}
