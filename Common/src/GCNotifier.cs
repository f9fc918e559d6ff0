using System;
using System.Threading;

namespace Common
{
    public interface IGCNotifierObserver
    {
        void OnFullGCApproach();

        void OnFullGCCompleted();
    }

    /// <summary>
    /// Tells the observer when a full garbage collection approaches and when it has completed; the
    /// threshold (1-99) is how early the approach is told. Needs concurrent GC off (the program's
    /// project sets it so).
    /// </summary>
    public class GCNotifier : IDisposable
    {
        private readonly IGCNotifierObserver observer;
        private volatile bool disposed;

        public GCNotifier(IGCNotifierObserver observer, int threshold)
        {
            this.observer = observer;
            GC.RegisterForFullGCNotification(threshold, threshold);
            new Thread(Watch) { IsBackground = true, Name = "GCNotifier" }.Start();
        }

        private void Watch()
        {
            while (!disposed)
            {
                if (GC.WaitForFullGCApproach(1000) == GCNotificationStatus.Succeeded && !disposed)
                    observer.OnFullGCApproach();
                if (GC.WaitForFullGCComplete(1000) == GCNotificationStatus.Succeeded && !disposed)
                    observer.OnFullGCCompleted();
            }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            GC.CancelFullGCNotification();
        }
    }
}
