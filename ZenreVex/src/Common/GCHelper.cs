/*
 * Forces a blocking garbage collection of all generations and logs one message before it and one
 * after, with counts from GC.CollectionCount.
 */
using System;

namespace ZenreVex.Common
{
    public class GCHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CollectAndLog()
        {
            LogSessions.Main.LogMessage("GC.ApproachManual");

            GC.Collect();

            LogSessions.Main.LogMessage($"GC.CompletedManual: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
        }
    }
}
