namespace ZenreVex.Hud
{
    /// <summary>
    /// The kinds of helper-program messages: the start of a hand, a player's action, new board cards, and a whole
    /// hand history.
    /// </summary>
    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal,
        HandHistory
    }
}
