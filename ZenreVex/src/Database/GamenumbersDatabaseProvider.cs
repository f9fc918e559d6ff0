using System.Collections.Generic;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads the game numbers of stored hands for the duplicate check (CheckDuplicates).
    /// </summary>
    public class GamenumbersDatabaseProvider
    {
        /// <summary>How many stored numbers below the asked one come along, so that the next lower
        /// numbers are answered from the cache.</summary>
        public const int PrevCount = 1000;

        private NpgsqlCommand command;

        /// <summary>
        /// The room's game numbers from gamenumber up to (not including) maxValue, and the PrevCount
        /// highest ones below gamenumber. The cache then holds every stored number from its new
        /// minimum upwards.
        /// </summary>
        public List<long> GetGamenmbBetweenAndPrev(Rooms room, long gamenumber, long maxValue)
        {
            var result = new List<long>();
            using (var connection = ConnectionProvider.GetOpened())
            using (command = new NpgsqlCommand(@"SELECT gamenumber FROM handhistory WHERE room_id = @room AND gamenumber >= @from AND gamenumber < @to
                UNION ALL
                (SELECT gamenumber FROM handhistory WHERE room_id = @room AND gamenumber < @from ORDER BY gamenumber DESC LIMIT @prev)", connection))
            {
                command.Parameters.AddWithValue("room", NpgsqlDbType.Smallint, (short)room);
                command.Parameters.AddWithValue("from", gamenumber);
                command.Parameters.AddWithValue("to", maxValue);
                command.Parameters.AddWithValue("prev", PrevCount);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(reader.GetInt64(0));
                }
            }
            command = null;
            return result;
        }

        public void CancelCommand()
        {
            command?.Cancel();
        }
    }
}
