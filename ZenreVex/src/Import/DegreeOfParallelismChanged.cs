using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published by the import settings when the number of import threads was changed; AutoImportWorker stops.
    /// </summary>
    public class DegreeOfParallelismChanged : CompositePresentationEvent<object>
    {
    }
}
