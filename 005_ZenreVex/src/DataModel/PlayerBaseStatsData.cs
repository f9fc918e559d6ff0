namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's preflop base stats in one hand, read by the light parse: whether the player had
    /// the chance to put money in voluntarily (VpipOpp) and did (DidVpip), raised (DidPfr), and had
    /// the chance to limp (LimpOpp) and did (DidLimp).
    /// </summary>
    public class PlayerBaseStatsData
    {
        public string Nickname;

        public bool VpipOpp;

        public bool DidVpip;

        public bool DidPfr;

        public bool LimpOpp;

        public bool DidLimp;

        /// <summary>
        /// The player's totals over all imported hands (table players), which PlayersBaseStatsRepository reads.
        /// </summary>
        public int VpipCases;

        public int VpipOpps;

        public int PfrCases;

        public int LimpCases;

        public int LimpOpps;

        public int HandsCount;

        /// <summary>
        /// VPIP in percent of its opportunities; 0 without any.
        /// </summary>
        public double Vpip
        {
            get { return VpipOpps == 0 ? 0 : 100.0 * VpipCases / VpipOpps; }
        }
    }
}
