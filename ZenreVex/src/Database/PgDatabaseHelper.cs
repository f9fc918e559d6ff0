using Npgsql;
using ZenreVex.Database;

namespace Common
{
    /// <summary>
    /// Questions about PostgreSQL servers and databases. Kept in ZenreVex (namespace Common, as its
    /// callers name it) because the forms without a connection use the program's own database.
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool TableExists(string tableName)
        {
            using (var connection = ConnectionProvider.GetOpened())
                return TableExists(tableName, connection);
        }

        public static bool TableExists(string tableName, NpgsqlConnection connection)
        {
            using (var command = new NpgsqlCommand("SELECT EXISTS (SELECT 1 FROM information_schema.tables WHERE table_schema = current_schema() AND table_name = @name)", connection))
            {
                command.Parameters.AddWithValue("name", tableName);
                return (bool)command.ExecuteScalar();
            }
        }

        public static bool DatabaseExists(string databaseName, ServerConnection sc)
        {
            using (var connection = sc.Open())
            using (var command = new NpgsqlCommand("SELECT EXISTS (SELECT 1 FROM pg_database WHERE datname = @name)", connection))
            {
                command.Parameters.AddWithValue("name", databaseName);
                return (bool)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A database name cannot be a parameter, so it goes in as a quoted identifier. It is copied
        /// from template0, which nobody connects to (a connection to template1 makes the copy fail).
        /// </summary>
        public static void CreateDatabase(string databaseName, ServerConnection sc)
        {
            using (var connection = sc.Open())
            using (var command = new NpgsqlCommand("CREATE DATABASE \"" + databaseName.Replace("\"", "\"\"") + "\" TEMPLATE template0 ENCODING 'UTF8'", connection))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// Makes text safe inside a quoted SQL literal: a quote is doubled.
        /// </summary>
        public static string ReplacePgChars(string text)
        {
            return text?.Replace("'", "''");
        }
    }
}
