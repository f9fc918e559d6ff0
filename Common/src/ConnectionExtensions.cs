/*
 * Opens an Npgsql connection from the server connection's string form plus a Database setting,
 * defaulting to postgres.
 */
namespace Common
{
    using Npgsql;

    public static class ConnectionExtensions
    {
        public static NpgsqlConnection Open(this ServerConnection sc)
        {
            return Open(sc, "postgres");
        }

        public static NpgsqlConnection Open(this ServerConnection sc, string dbName)
        {
            var conn = new NpgsqlConnection(string.Concat(sc, "Database=", dbName));
            // Returned already open; the caller must dispose it.
            conn.Open();

            return conn;
        }
    }
}
