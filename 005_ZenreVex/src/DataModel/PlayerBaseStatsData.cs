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
    }
}
