using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Prism event: a hand was auto-imported and its statistics built.
    /// </summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {
    }
}
