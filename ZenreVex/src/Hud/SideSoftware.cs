namespace ZenreVex.Hud
{
    /// <summary>
    /// Helper programs that run beside a poker client and change its table captions or hand
    /// histories; None when a hand comes without one.
    /// </summary>
    public enum SideSoftware
    {
        None,
        StarsHelper,
        SessionLord,
        PacificCaption,
        PartyCaption,
        IPokerTools,
        PacificCaption2,
        FullTiltCaption
    }
}
