using System;
using System.Collections.Generic;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Runs SQL text; the forms without a connection run on the program's own database.
    /// </summary>
    public static class QueryExtensions
    {
        /// <summary>
        /// The first column of the first row as an int; no row or NULL gives 0.
        /// </summary>
        public static int ExecuteInt(this string query, NpgsqlConnection connection)
        {
            using (var command = new NpgsqlCommand(query, connection))
            {
                var value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        public static List<T> ExecuteQuery<T>(this string query, Func<NpgsqlDataReader, T> selector)
        {
            var result = new List<T>();
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand(query, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(selector(reader));
            }
            return result;
        }

        public static int ExecuteNonQuery(string query)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand(query, connection))
                return command.ExecuteNonQuery();
        }
    }
}
