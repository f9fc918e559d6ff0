using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// A log session that can log a given error only once (keyed by its title and message), so that
    /// an error repeated for every hand or every tick does not flood the log.
    /// </summary>
    public class SessionAdvanced : Session
    {
        private readonly HashSet<string> loggedKeys = new HashSet<string>();

        public SessionAdvanced(string name) : base(name)
        {
        }

        private bool IsFirst(string key)
        {
            lock (loggedKeys)
                return loggedKeys.Add(key);
        }

        public void LogExceptionUnique(string title, Exception ex, object context = null, Level level = Level.Error)
        {
            if (IsFirst(title + "|" + ex.GetType().FullName + "|" + ex.Message))
                Log(level, title + ": " + ex + (context == null ? string.Empty : Environment.NewLine + context));
        }

        public void LogException(string title, Exception ex, Level level)
        {
            Log(level, title + ": " + ex);
        }

        public void LogErrorUnqiue(string message, string key = null, Level level = Level.Error)
        {
            if (IsFirst(key ?? message))
                Log(level, message);
        }
    }
}
