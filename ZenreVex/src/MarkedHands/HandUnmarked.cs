using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Prism event carrying a hand the user unmarked.
    /// </summary>
    public class HandUnmarked : CompositePresentationEvent<Hand>
    {
    }
}
