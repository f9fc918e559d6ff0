using System.Collections.Generic;
using Npgsql;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The stored hands (table handhistory) after the last built one, parsed, in id order.
    /// </summary>
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        public IEnumerable<Hand> GetUnbuiltHands(int lastBuiltHandId)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id > @id ORDER BY hh_id", connection))
            {
                command.Parameters.AddWithValue("id", lastBuiltHandId);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var hand = ParseManager.ParseHand(reader.GetInt32(0), (Rooms)reader.GetInt16(1), reader.GetString(2), false);
                        if (hand != null)
                            yield return hand;
                    }
                }
            }
        }
    }
}
