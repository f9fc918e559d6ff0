namespace ZenreVex.Model
{
    /// <summary>
    /// The default action-hit ranges of a hand's analysis: no ranges beyond the filters' own.
    /// </summary>
    public class ActionHitsRanges : IActionHitsStatRanges
    {
    }
}
