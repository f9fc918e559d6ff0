/*
 * Decides which databases can be imported from: any of the known database types except the
 * configured database.
 */
using Common;

namespace ZenreVex.Database
{
    public class DatabaseFilterImport : IDatabaseFilter
    {
        public bool HitsFilter(ServerConnection sc, string databaseName)
        {
            // The exclusion applies only when both the server connection and the database name
            // match the configured ones.
            return
                (
                    sc.Equals(ConfigDbServer.I.ServerConnection) &&
                    databaseName == ConfigDbServer.I.DatabaseName
                ) == false &&
                DatabaseTypesHelper.VerifyAnyOfType(sc, databaseName, DatabaseTypesHelper.AllDatabaseTypes);
        }
    }
}
