using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published when the user starts an import of files by hand; the telemetry counts it (Telemetric).
    /// </summary>
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }
}
