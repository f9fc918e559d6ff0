/*
 * Two enumeration workers pass each item from their enumerator to a LightImportHelper:
 * LightImportWorker hands it file paths and LightImportWorkerFromHands hands it HandLight objects.
 * Both give the same observer to the helper on every item and to the base worker as
 * WorkerObserver. Start calls WaitLoadingPlayers on the registered PlayersBaseStatsRepository
 * before the base worker starts. Stop and OnCompleted both call FlushCache on the helper.
 */
using Common;
using Common.Messaging;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using System.Collections.Generic;

namespace ZenreVex.Import
{
    public class LightImportWorker : EnumerationWorker<string>
    {
        private readonly ILightImportObserver _observer;
        /// <summary>
        /// One helper is created per worker and used for every item and for the final flush.
        /// </summary>
        private LightImportHelper _importer;

        public LightImportWorker(IEnumerator<string> enumerator, ILightImportObserver observer) : base(enumerator)
        {
            _importer = new LightImportHelper();
            _observer = observer;
            WorkerObserver = observer;
        }

        public override void Handle(string file)
        {
            // The observer goes with each file, so it receives the per-file results.
            _importer.ImportFile(file, _observer);
        }

        public override void Start()
        {
            // This runs before base.Start, so the base worker is only started after this call
            // returns.
            Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
            base.Start();
        }

        public override void Stop()
        {
            // The base worker is stopped first. The duplicate check is cancelled next, and the
            // cache is flushed last.
            base.Stop();
            Workflow.Get<CheckDuplicates>().CancelCommand();
            _importer.FlushCache();
        }

        protected override void OnCompleted()
        {
            // The flush comes before base.OnCompleted, so the flush is done before the base
            // completion step runs.
            _importer.FlushCache();
            base.OnCompleted();
        }
    }

    public class LightImportWorkerFromHands : EnumerationWorker<HandLight>
    {
        public readonly ILightImportObserver Observer;
        private LightImportHelper _importer;

        public LightImportWorkerFromHands(IEnumerator<HandLight> enumerator, ILightImportObserver observer) : base(enumerator)
        {
            _importer = new LightImportHelper();
            Observer = observer;
            WorkerObserver = observer;
        }

        public override void Handle(HandLight hand)
        {
            _importer.ImportHand(hand, Observer);
        }

        public override void Start()
        {
            Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
            base.Start();
        }

        public override void Stop()
        {
            base.Stop();
            Workflow.Get<CheckDuplicates>().CancelCommand();
            _importer.FlushCache();
        }

        protected override void OnCompleted()
        {
            _importer.FlushCache();
            base.OnCompleted();
        }
    }
}
