namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's preflop base stats in one hand, read by the light parse: whether the player had
    /// the chance to put money in voluntarily (VpipOpp) and did (DidVpip), raised (DidPfr), and had
    /// the chance to limp (LimpOpp) and did (DidLimp). As a player's stored base stats
    /// (PlayersBaseStatsRepository) it holds the counts over all the player's hands.
    /// </summary>
    public class PlayerBaseStatsData
    {
        public string Nickname;

        public bool VpipOpp;

        public bool DidVpip;

        public bool DidPfr;

        public bool LimpOpp;

        public bool DidLimp;

        public int VpipCases;

        public int PfrCases;

        public int VpipOpps;

        public int LimpCases;

        public int LimpOpps;

        public int Hands;

        /// <summary>VPIP in percent; 0 without opportunities.</summary>
        public double Vpip => VpipOpps > 0 ? VpipCases * 100.0 / VpipOpps : 0;

        /// <summary>PFR in percent; 0 without opportunities.</summary>
        public double Pfr => VpipOpps > 0 ? PfrCases * 100.0 / VpipOpps : 0;
    }
}
