using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Opens connections to the program's own database (ConfigDbServer); the caller disposes them.
    /// </summary>
    public static class ConnectionProvider
    {
        public static NpgsqlConnection GetOpened()
        {
            return ConfigDbServer.I.ServerConnection.Open(ConfigDbServer.I.DatabaseName);
        }
    }
}
