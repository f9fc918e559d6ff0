using System.Linq;
using Npgsql;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players' base stats (table players).
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        /// <summary>
        /// The player's totals; null for a player not in the table.
        /// </summary>
        public PlayerBaseStatsData Get(string nickname, Rooms room)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players WHERE room_id = @room AND nickname = @nickname", connection))
            {
                command.Parameters.AddWithValue("room", (short)room);
                command.Parameters.AddWithValue("nickname", nickname);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new PlayerBaseStatsData
                    {
                        Nickname = nickname,
                        VpipCases = reader.GetInt32(0),
                        PfrCases = reader.GetInt32(1),
                        VpipOpps = reader.GetInt32(2),
                        LimpCases = reader.GetInt32(3),
                        LimpOpps = reader.GetInt32(4),
                        HandsCount = reader.GetInt32(5)
                    };
                }
            }
        }
    }
}
