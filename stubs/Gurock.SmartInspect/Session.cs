// Stand-in for the Gurock SmartInspect logging library (not served by any registry):
// a session writes one text line per call to the log writer, with the members the program calls.
using System;
using System.Diagnostics;
using System.IO;

namespace Gurock.SmartInspect
{
    public enum Level
    {
        Debug,
        Verbose,
        Message,
        Warning,
        Error,
        Fatal,
        Control
    }

    public enum LogEntryType
    {
        Text
    }

    /// <summary>Collects grouped key/value lines for LogCustomContext.</summary>
    public class InspectorViewerContext
    {
        private readonly System.Text.StringBuilder _data = new System.Text.StringBuilder();

        public string ViewerData
        {
            get { return _data.ToString(); }
        }

        public void StartGroup(string group)
        {
            _data.AppendLine("[" + group + "]");
        }

        public void AppendKeyValue(string key, string value)
        {
            _data.AppendLine(key + "=" + value);
        }
    }

    public class Session
    {
        private static readonly object Sync = new object();

        /// <summary>Where every session writes; Trace when not set.</summary>
        public static TextWriter Writer { get; set; }

        public Session(string name)
        {
            Name = name;
            Active = true;
            Level = Level.Debug;
        }

        public string Name { get; set; }

        public bool Active { get; set; }

        public Level Level { get; set; }

        /// <summary>
        /// Only this session's Active and Level decide here; SmartInspect also requires the parent
        /// SmartInspect object to be enabled and at a low enough level.
        /// </summary>
        public bool IsOn(Level level)
        {
            return Active && level >= Level;
        }

        /// <summary>
        /// The entryType argument is ignored and the context becomes a plain text line, whereas
        /// SmartInspect sends a viewer entry of that type.
        /// </summary>
        public void LogCustomContext(string title, LogEntryType entryType, InspectorViewerContext context)
        {
            Log(Level.Message, title + ":\n" + context.ViewerData);
        }

        public void Log(Level level, string text)
        {
            if (!IsOn(level))
                return;

            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, Name, level, text);
            lock (Sync)
            {
                if (Writer != null)
                {
                    Writer.WriteLine(line);
                    Writer.Flush();
                }
                else
                    Trace.WriteLine(line);
            }
        }

        public void LogMessage(string text) { Log(Level.Message, text); }

        public void LogVerbose(string text) { Log(Level.Verbose, text); }

        public void LogObjectValue(string name, object value) { Log(Level.Message, name + " = " + (value ?? "<null>")); }

        public void LogMessage(string format, params object[] args) { Log(Level.Message, string.Format(format, args)); }

        public void LogWarning(string text) { Log(Level.Warning, text); }

        public void LogError(string text) { Log(Level.Error, text); }

        public void LogString(string name, string value) { Log(Level.Message, name + " = " + value); }

        public void LogString(Level level, string name, string value) { Log(level, name + " = " + value); }

        public void LogInt(string name, int value) { Log(Level.Message, name + " = " + value); }

        public void LogObject(Level level, string title, object instance) { Log(level, title + ": " + instance); }

        public void LogObject(string title, object instance) { LogObject(Level.Message, title, instance); }

        public void LogException(Exception ex) { Log(Level.Error, ex.ToString()); }

        public void LogException(string title, Exception ex) { Log(Level.Error, title + ": " + ex); }

        public void LogStackTrace(string title) { Log(Level.Debug, title + Environment.NewLine + Environment.StackTrace); }
        public void LogStackTrace(string title, System.Diagnostics.StackTrace stackTrace) { Log(Level.Debug, title + Environment.NewLine + stackTrace); }

        public void EnterMethod(string methodName) { Log(Level.Debug, "Enter " + methodName); }

        public void LeaveMethod(string methodName) { Log(Level.Debug, "Leave " + methodName); }

        /// <summary>
        /// No count is kept, so every call writes the same line; SmartInspect keeps a named counter
        /// and sends its new value.
        /// </summary>
        public void IncCounter(string name) { Log(Level.Debug, "Counter " + name + " +1"); }
    }
}
