using Common;
using ZenreVex.Database;

namespace ZenreVex.Migration
{
    /// <summary>
    /// Compares the schema version that the database records (key_value 'db_version') with the one
    /// this program writes. A program older than its database must leave the database alone.
    /// </summary>
    public static class VersionChecker
    {
        public const int DbVersion = 1;

        /// <summary>
        /// True when the database was made by a newer program; a missing database or a database
        /// without the key counts as not older.
        /// </summary>
        public static bool IsVersionOlder()
        {
            var config = ConfigDbServer.I;
            if (!PgDatabaseHelper.DatabaseExists(config.DatabaseName, config.ServerConnection) ||
                !PgDatabaseHelper.TableExists(DatabaseService.KeyValueTable))
            {
                return false;
            }

            return DatabaseService.GetIntValue(DatabaseService.DbVersionKey) > DbVersion;
        }
    }
}
