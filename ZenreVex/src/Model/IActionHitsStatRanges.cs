namespace ZenreVex.Model
{
    /// <summary>
    /// The ranges that a hand's analysis counts action hits against (HandAnalyzer).
    /// </summary>
    public interface IActionHitsStatRanges
    {
    }
}
