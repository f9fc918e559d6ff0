using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Prism event: a player's statistics changed by an auto-imported hand.
    /// </summary>
    public class PsdChanged : CompositePresentationEvent<PsdChangedEventArgs>
    {
    }
}
