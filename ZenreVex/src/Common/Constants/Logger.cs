namespace ZenreVex.Common.Constants
{
    /// <summary>
    /// Short messages to the main log session.
    /// </summary>
    public static class Logger
    {
        public static void LogMessage(string message)
        {
            LogSessions.Main.LogMessage(message);
        }
    }
}
