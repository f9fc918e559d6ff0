using System;
using System.Collections.Generic;
using System.Data;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// A side tracker's database on a server: recognises it by its unique table and reads the hand
    /// texts that its queries select. New hands are those with ids above the last id read.
    /// </summary>
    public abstract class SideTrackerServiceBase : ISideTrackerService
    {
        protected SideTrackerServiceBase(string databaseName, ServerConnection serverConnection)
        {
            DatabaseName = databaseName;
            ServerConnection = serverConnection;
        }

        public string DatabaseName { get; private set; }

        public ServerConnection ServerConnection { get; private set; }

        /// <summary>
        /// The highest hand id already read by GetNewHands.
        /// </summary>
        public int LastImportedHandId;

        private NpgsqlConnection connection;

        /// <summary>
        /// A table that only this tracker's database has.
        /// </summary>
        public abstract string UniqueTable { get; }

        public abstract int GetLastHandIdInDatabase();

        protected abstract string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase);

        protected abstract string GetAllHandsQuery();

        protected abstract string GetAllHandsQuery(DateTime minDatePlayed);

        public virtual bool VerifyDatabaseType(NpgsqlConnection connection)
        {
            return PgDatabaseHelper.TableExists(UniqueTable, connection);
        }

        /// <summary>
        /// The service's own connection to the tracker's database, opened again when it was closed.
        /// </summary>
        public NpgsqlConnection GetConnection()
        {
            if (connection == null || connection.State != ConnectionState.Open)
            {
                connection?.Dispose();
                connection = ServerConnection.Open(DatabaseName);
            }

            return connection;
        }

        public IEnumerable<string> GetNewHands()
        {
            var lastHandIdInDatabase = GetLastHandIdInDatabase();
            if (lastHandIdInDatabase <= LastImportedHandId)
            {
                return new List<string>();
            }

            var hands = ReadHands(
                GetNewHandsQuery(LastImportedHandId, lastHandIdInDatabase),
                new NpgsqlParameter("lastImportedHandId", LastImportedHandId),
                new NpgsqlParameter("lastHandIdInDatabase", lastHandIdInDatabase));
            LastImportedHandId = lastHandIdInDatabase;
            return hands;
        }

        public IEnumerable<string> GetAllHands()
        {
            return ReadHands(GetAllHandsQuery());
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            return ReadHands(GetAllHandsQuery(minDatePlayed), new NpgsqlParameter("minDatePlayed", minDatePlayed));
        }

        /// <summary>
        /// The queries of the services take the values as parameters of these names; a query that
        /// writes them into its text leaves the parameters unused.
        /// </summary>
        private List<string> ReadHands(string query, params NpgsqlParameter[] parameters)
        {
            var hands = new List<string>();
            using (var command = new NpgsqlCommand(query, GetConnection()))
            {
                command.Parameters.AddRange(parameters);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hands.Add(reader.GetString(0));
                    }
                }
            }

            return hands;
        }
    }
}
