using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A row of the table players: the player and the counts of its base stats.
    /// </summary>
    public class Player
    {
        public Rooms Room;

        public string Nickname;

        public PlayerBaseStatsData BaseStats = new PlayerBaseStatsData();
    }
}
