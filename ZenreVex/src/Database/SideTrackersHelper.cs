/*
 * Works out which side-tracker service matches a database and maps services back to tracker names.
 * The probing overload first checks that the database exists. It then tries five service types in
 * a fixed order, opening a fresh connection for each, and returns the first whose
 * VerifyDatabaseType accepts it. The explicit overload builds a service directly from a
 * DatabaseTypes value. The GetSideTracker extension turns a service back into a name.
 */
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Common;
using static ZenreVex.Common.LogSessions;

namespace ZenreVex.Database
{
    public static class SideTrackersHelper
    {
        /// <summary>
        /// Returns null when the database does not exist, when no type matches, or when a
        /// SocketException occurs; any other exception propagates to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ISideTrackerService GetSideTrackerService(ServerConnection sc, String databaseName)
        {
            try
            {
                if (!PgDatabaseHelper.DatabaseExists(databaseName, sc))
                {
                    return null;
                }

                // Order matters: HM2 is probed first, so a database that more than one service
                // would accept is reported as the first one that matches.
                ISideTrackerService sideTrackerService = new HM2Service(databaseName, sc);
                // Each probe opens its own connection and disposes it at the end of the using
                // block, before the next service is tried.
                using (var conn = sc.Open(databaseName))
                {
                    if (sideTrackerService.VerifyDatabaseType(conn))
                    {
                        return sideTrackerService;
                    }
                }

                sideTrackerService = new HM1Service(databaseName, sc);
                using (var conn = sc.Open(databaseName))
                {
                    if (sideTrackerService.VerifyDatabaseType(conn))
                    {
                        return sideTrackerService;
                    }
                }

                sideTrackerService = new PT4Service(databaseName, sc);
                using (var conn = sc.Open(databaseName))
                {
                    if (sideTrackerService.VerifyDatabaseType(conn))
                    {
                        return sideTrackerService;
                    }
                }

                sideTrackerService = new H2N2Service(databaseName, sc);
                using (var conn = sc.Open(databaseName))
                {
                    if (sideTrackerService.VerifyDatabaseType(conn))
                    {
                        return sideTrackerService;
                    }
                }

                sideTrackerService = new H2N3Service(databaseName, sc);
                using (var conn = sc.Open(databaseName))
                {
                    if (sideTrackerService.VerifyDatabaseType(conn))
                    {
                        return sideTrackerService;
                    }
                }
            }
            catch (SocketException ex)
            {
                // The message includes the server connection and database name, and execution then
                // falls through to the null return.
                AutoImport.LogExceptionUnique($"Can't open connection to side tracker: {sc};{databaseName}", ex);
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ISideTrackerService GetSideTrackerService(DatabaseTypes dbType, String databaseName, ServerConnection sc)
        {
            // Only these five values are handled; any other DatabaseTypes value throws
            // NotImplementedException rather than returning null.
            switch (dbType)
            {
                case DatabaseTypes.H2N2:
                    return new H2N2Service(databaseName, sc);
                case DatabaseTypes.H2N3:
                    return new H2N3Service(databaseName, sc);
                case DatabaseTypes.HM2:
                    return new HM2Service(databaseName, sc);
                case DatabaseTypes.HM1:
                    return new HM1Service(databaseName, sc);
                case DatabaseTypes.PT4:
                    return new PT4Service(databaseName, sc);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of a listed service reaches the
        /// NotImplementedException; a null service returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetSideTracker(this ISideTrackerService iSideTrackerService)
        {
            if (iSideTrackerService == null)
            {
                return null;
            }

            Type type = iSideTrackerService.GetType();

            if (type == typeof(HM2Service))
            {
                return SideTrackers.HM2.ToString();
            }
            if (type == typeof(HM1Service))
            {
                return SideTrackers.HM1.ToString();
            }
            if (type == typeof(PT4Service))
            {
                return SideTrackers.PT4.ToString();
            }
            if (type == typeof(H2N2Service))
            {
                // H2N2 and H2N3 return literal strings, while the other three use SideTrackers
                // enum names.
                return "H2N2";
            }
            if (type == typeof(H2N3Service))
            {
                return "H2N3";
            }

            throw new NotImplementedException();
        }
    }
}
