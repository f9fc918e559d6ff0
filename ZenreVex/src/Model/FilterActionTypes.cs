namespace ZenreVex.Model
{
    /// <summary>
    /// The action types the filter editor offers: the action types of a hand, and Any for an action
    /// of any type (stored as ActionTypes.None).
    /// </summary>
    public enum FilterActionTypes
    {
        Fold,
        Call,
        Raise,
        Check,
        Bet,
        Any
    }
}
