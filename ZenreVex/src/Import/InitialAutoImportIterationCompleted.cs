using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published when auto-import's start has imported the hands that came while it was stopped, with their count.
    /// </summary>
    public class InitialAutoImportIterationCompleted : CompositePresentationEvent<int>
    {
    }
}
