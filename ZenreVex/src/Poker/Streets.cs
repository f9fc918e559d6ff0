namespace ZenreVex.Poker
{
    /// <summary>
    /// Preflop is 0, Flop 3, Turn 4 and River 5.
    /// </summary>
    public enum Streets
    {
        Preflop = 0b_000,
        Flop    = 0b_011,
        Turn    = 0b_100,
        River   = 0b_101,
        /// <summary>
        /// The same value as Preflop: a hand before its first action is at Preflop too.
        /// </summary>
        PreflopAndBeforeHandStart = Preflop
    }
}
