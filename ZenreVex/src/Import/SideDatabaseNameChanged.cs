using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published by the auto-import settings when another tracker's database was chosen; AutoImportWorker starts.
    /// </summary>
    public class SideDatabaseNameChanged : CompositePresentationEvent<object>
    {
    }
}
