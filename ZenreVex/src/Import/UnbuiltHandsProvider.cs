using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The stored hands (table handhistory) after the last built one, parsed, in id order; those that
    /// do not parse are left out.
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
                        // A stored hand that does not parse is passed over, as auto-import passes it over.
                        Hand hand = null;
                        try
                        {
                            hand = ParseManager.ParseHand(reader.GetInt32(0), (Rooms)reader.GetInt16(1), reader.GetString(2), false);
                        }
                        catch (Exception e)
                        {
                            LogSessions.Import.LogExceptionUnique("in UnbuiltHandsProvider.GetUnbuiltHands", e, null, Level.Warning);
                        }
                        if (hand != null)
                            yield return hand;
                    }
                }
            }
        }
    }
}
