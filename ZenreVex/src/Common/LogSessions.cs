/*
 * Holds fixed log sessions for the program's areas, plus a lock-guarded dictionary of sessions
 * made on demand by name, which GetSession fills and RemoveSession empties.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The program's log sessions: one per area, and one per table (GetSession) for the HUD.
    /// </summary>
    public static class LogSessions
    {
        public static readonly SessionAdvanced Main = new SessionAdvanced("Main");
        public static readonly SessionAdvanced Import = new SessionAdvanced("Import");
        public static readonly SessionAdvanced AutoImport = new SessionAdvanced("AutoImport");
        public static readonly SessionAdvanced Database = new SessionAdvanced("Database");
        public static readonly SessionAdvanced Hud = new SessionAdvanced("Hud");
        public static readonly SessionAdvanced Replayer = new SessionAdvanced("Replayer");
        public static readonly SessionAdvanced Editor = new SessionAdvanced("Editor");
        public static readonly SessionAdvanced UserActions = new SessionAdvanced("UserActions");

        /// <summary>
        /// Only GetSession adds here; the fixed sessions above are not in it, so GetSession("Main")
        /// makes a session apart from Main.
        /// </summary>
        private static readonly Dictionary<string, SessionAdvanced> Sessions = new Dictionary<string, SessionAdvanced>();

        public static SessionAdvanced GetSession(string name)
        {
            lock (Sessions)
            {
                SessionAdvanced session;
                // The first call for a name creates the session, and later calls return that same
                // instance.
                if (!Sessions.TryGetValue(name, out session))
                    Sessions[name] = session = new SessionAdvanced(name);
                return session;
            }
        }

        public static void RemoveSession(SessionAdvanced session)
        {
            // Removal goes by the session's Name; a later GetSession with that name creates a new
            // session.
            lock (Sessions)
                Sessions.Remove(session.Name);
        }
    }
}
