namespace ZenreVex.DataView
{
    /// <summary>
    /// One point of the win graph after HandNumber hands. X and the four line values are fractions
    /// of the plot's width and height (0 at the top), as WinGraphLines draws them; NetWon is the
    /// winnings so far, for the highlighted point's caption.
    /// </summary>
    public struct WinGraphPoint
    {
        public double X;
        public double AmountWon;
        public double AllinEv;
        public double AmountWonAtSd;
        public double AmountWonWithoutSd;
        public int HandNumber { get; set; }
        public double NetWon { get; set; }
    }
}
