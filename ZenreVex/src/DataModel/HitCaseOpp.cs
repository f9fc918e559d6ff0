namespace ZenreVex.DataModel
{
    /// <summary>
    /// How a hand met a filter for a player: Opp, the player had the chance; Case, the player took
    /// it; Hit, the hand hit the whole filter.
    /// </summary>
    public struct HitCaseOpp
    {
        public bool Hit;

        public bool Case;

        public bool Opp;
    }
}
