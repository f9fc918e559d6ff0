using System;
using System.Threading.Tasks;

namespace ZenreVex.Common
{
    /// <summary>
    /// Runs an action after a delay, if the condition still holds when the delay ends.
    /// </summary>
    public static class ActionDelayHelper
    {
        public static async Task ExecuteWithDelayAsync(Action action, Func<bool> condition, int delayMs)
        {
            await Task.Delay(delayMs);
            if (condition == null || condition())
                action();
        }
    }
}
