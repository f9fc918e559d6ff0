namespace ZenreVex.Hud
{
    /// <summary>
    /// Where the hand behind a HUD came from: live messages, auto-import, or the replayer.
    /// </summary>
    public enum HandSources
    {
        Dynamic,
        AutoImport,
        Replayer
    }
}
