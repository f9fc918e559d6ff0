using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published by the auto-import settings when the watched folders were changed; AutoImportWorker starts.
    /// </summary>
    public class WatchedFoldersChanged : CompositePresentationEvent<object>
    {
    }
}
