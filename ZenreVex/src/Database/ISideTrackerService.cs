/*
 * Declares the contract for reading another tracker's database, with its name, a type check, the
 * newest hand id and hand texts.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from another tracker's database.
    /// </summary>
    public interface ISideTrackerService
    {
        string DatabaseName { get; }

        bool VerifyDatabaseType(NpgsqlConnection connection);

        int GetLastHandIdInDatabase();

        IEnumerable<string> GetNewHands();

        IEnumerable<string> GetAllHands();

        /// <summary>
        /// Same as GetAllHands, but limited to hands played on or after minDatePlayed.
        /// </summary>
        IEnumerable<string> GetAllHands(DateTime minDatePlayed);
    }
}
