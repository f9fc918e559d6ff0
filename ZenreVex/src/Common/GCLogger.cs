/*
 * Observer for a GC notifier that logs one line when a full garbage collection is about to start
 * and another, with per-generation collection counts, when it completes.
 */
using System;

namespace ZenreVex.Common
{
    public class GCLogger : global::Common.IGCNotifierObserver
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnFullGCApproach()
        {
            LogSessions.Main.LogMessage("GC.Approach");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnFullGCCompleted()
        {
            LogSessions.Main.LogMessage($"GC.Completed: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
        }
    }
}
