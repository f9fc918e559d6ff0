using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.Messaging
{
    /// <summary>
    /// Handles the items of an enumerator one by one on a background task. Stop ends the work after
    /// the item in hand; OnCompleted runs when the items ran out without a stop.
    /// </summary>
    public abstract class EnumerationWorker<T> : Worker
    {
        private readonly IEnumerator<T> enumerator;

        protected EnumerationWorker(IEnumerator<T> enumerator)
        {
            this.enumerator = enumerator;
        }

        public IWorkerObserver WorkerObserver { get; set; }

        public bool IsRunning { get; private set; }

        /// <summary>The running work; null before Start.</summary>
        public Task Task { get; private set; }

        public abstract void Handle(T item);

        public override void Start()
        {
            base.Start();
            IsRunning = true;
            Task = Task.Factory.StartNew(Run, TaskCreationOptions.LongRunning);
        }

        protected virtual void OnCompleted()
        {
            WorkerObserver?.OnCompleted();
        }

        protected virtual void OnStopped()
        {
            WorkerObserver?.OnStopped();
        }

        private void Run()
        {
            try
            {
                while (!StopRequested && enumerator.MoveNext())
                    Handle(enumerator.Current);
            }
            finally
            {
                enumerator.Dispose();
                IsRunning = false;
                IsStopping = false;
            }

            if (StopRequested)
                OnStopped();
            else
                OnCompleted();
        }
    }
}
