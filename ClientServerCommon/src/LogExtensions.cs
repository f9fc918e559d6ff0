/*
 * Logging helpers built on a SmartInspect Session.
 */
using System;

using Gurock.SmartInspect;

namespace ClientServerCommon
{
    public static class LogExtensions
    {
        public static void LogPacket( string msg, object packet )
        {
        }

        /// <summary>
        /// The exception is logged as an object at the level the caller picks, with a fixed prefix
        /// on the title.
        /// </summary>
        public static void LogExceptionByLevel( this Session ses, string title, Exception ex, Level level )
        {
            ses.LogObject( level, "EXCEPTION : " + title, ex );
        }
    }
}
