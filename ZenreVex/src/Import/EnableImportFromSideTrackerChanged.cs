using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published by the auto-import settings when the import from another tracker's database was switched; AutoImportWorker stops.
    /// </summary>
    public class EnableImportFromSideTrackerChanged : CompositePresentationEvent<object>
    {
    }
}
