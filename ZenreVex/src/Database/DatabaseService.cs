using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Database
{
    /// <summary>
    /// Counters and values of the program's own database, kept in the table key_value (key, value);
    /// a key that has no row reads as 0.
    /// </summary>
    public static class DatabaseService
    {
        public const string KeyValueTable = "key_value";

        /// <summary>The number of stored hands; the INSERT of hands adds to it in the same statement.</summary>
        public const string HandsCountKey = "hh_count";

        public const string BuiltHandsCountKey = "built_hh_count";

        public const string ImportNumberKey = "import_nmb";

        public const string DbVersionKey = "db_version";

        public const string MinDatePlayedKey = "min_date_played";

        public const string MaxDatePlayedKey = "max_date_played";

        public const string HandHistoryConsistentKey = "hh_consistent";

        public static int GetHandsCount()
        {
            return GetIntValue(HandsCountKey);
        }

        public static int GetBuiltHandsCount()
        {
            return GetIntValue(BuiltHandsCountKey);
        }

        /// <summary>
        /// The stored hands whose hh_id is above the id, in id order, each parsed as it is read.
        /// </summary>
        public static IEnumerable<Hand> GetHandsWithIdGreaterThan(int id)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id > @id ORDER BY hh_id", connection))
            {
                command.Parameters.AddWithValue("id", id);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        yield return ParseManager.ParseHand(reader.GetInt32(0), (Rooms)Convert.ToInt32(reader.GetValue(1)), reader.GetString(2));
            }
        }

        public static int GetIntValue(string key)
        {
            return (int)(GetValue(key) ?? 0);
        }

        public static void IncrementValue(string key, int value)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("INSERT INTO key_value (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = key_value.value + EXCLUDED.value", connection))
            {
                command.Parameters.AddWithValue("key", key);
                command.Parameters.AddWithValue("value", (long)value);
                command.ExecuteNonQuery();
            }
        }

        public static void SetValue(string key, long value)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("INSERT INTO key_value (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = EXCLUDED.value", connection))
            {
                command.Parameters.AddWithValue("key", key);
                command.Parameters.AddWithValue("value", value);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Earliest play date of the stored hands; DateTime.MaxValue while none is recorded, so the
        /// first import sets it.
        /// </summary>
        public static DateTime MinDatePlayed
        {
            get { return new DateTime(GetValue(MinDatePlayedKey) ?? DateTime.MaxValue.Ticks); }
            set { SetValue(MinDatePlayedKey, value.Ticks); }
        }

        /// <summary>
        /// Latest play date of the stored hands; DateTime.MinValue while none is recorded.
        /// </summary>
        public static DateTime MaxDatePlayed
        {
            get { return new DateTime(GetValue(MaxDatePlayedKey) ?? DateTime.MinValue.Ticks); }
            set { SetValue(MaxDatePlayedKey, value.Ticks); }
        }

        /// <summary>
        /// False while an import is writing hands, so an import that never ended can be told.
        /// </summary>
        public static bool IsHandHistoryConstistent
        {
            get { return (GetValue(HandHistoryConsistentKey) ?? 1) != 0; }
            set { SetValue(HandHistoryConsistentKey, value ? 1 : 0); }
        }

        /// <summary>
        /// True when the database on the connection has this program's own tables.
        /// </summary>
        public static bool IsCalsaLia3Database(NpgsqlConnection connection)
        {
            return PgDatabaseHelper.TableExists("handhistory", connection) && PgDatabaseHelper.TableExists(KeyValueTable, connection);
        }

        public static bool DatabaseContainsHand(long gamenumber, Rooms room)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT EXISTS (SELECT 1 FROM handhistory WHERE room_id = @room AND gamenumber = @gamenumber)", connection))
            {
                command.Parameters.AddWithValue("room", NpgsqlDbType.Smallint, (short)room);
                command.Parameters.AddWithValue("gamenumber", gamenumber);
                return (bool)command.ExecuteScalar();
            }
        }

        private static long? GetValue(string key)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT value FROM key_value WHERE key = @key", connection))
            {
                command.Parameters.AddWithValue("key", key);
                var value = command.ExecuteScalar();
                return value == null || value is DBNull ? null : Convert.ToInt64(value);
            }
        }
    }
}
