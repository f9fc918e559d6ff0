using Common.Messaging;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a light import: each hand ends as imported, duplicate, outdated or error.
    /// </summary>
    public interface ILightImportObserver : IProcessedFileObserver, IWorkerObserver
    {
        void OnHandImported(HandLight hand);

        void OnDuplicate(HandLight hand);

        void OnOutdatedHand(HandLight hand);

        /// <param name="hh">the hand's text; null when it is not known</param>
        void OnError(string hh);
    }
}
