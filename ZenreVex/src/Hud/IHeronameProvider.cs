namespace ZenreVex.Hud
{
    /// <summary>
    /// Gives the hero's nickname in a room; null when it is not known.
    /// </summary>
    public interface IHeronameProvider
    {
        string GetHeroname();
    }
}
