namespace ZenreVex.Poker
{
    /// <summary>
    /// Values run from Fold = 0 to Bet = 4 in declaration order.
    /// </summary>
    public enum ActionTypes
    {
        Fold, Call, Raise, Check, Bet,

        /// <summary>
        /// No action (5, after the real ones).
        /// </summary>
        None
    }
}
