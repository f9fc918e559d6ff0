namespace ZenreVex.Poker
{
    public enum Currencies
    {
        /// <summary>
        /// Undefined is 0, so a default Currencies value means no currency was set.
        /// </summary>
        Undefined = 0,
        Dollar = 1,
        Euro = 2,
        Pound = 3,
        PlayMoney = 4,
        Points = 5,
        /// <summary>
        /// Tournament chips: no money value.
        /// </summary>
        Chip = 6
    }
}
