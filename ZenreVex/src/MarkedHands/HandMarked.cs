using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Prism event carrying a hand the user marked.
    /// </summary>
    public class HandMarked : CompositePresentationEvent<Hand>
    {
    }
}
