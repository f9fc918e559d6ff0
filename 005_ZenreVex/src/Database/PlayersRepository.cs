using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players of the database (the players table), loaded once at the start, with the events
    /// the players list listens to.
    /// </summary>
    public class PlayersRepository
    {
        private readonly Dictionary<NicknameRoom, PlayerHandsData> players = new Dictionary<NicknameRoom, PlayerHandsData>();

        public event Action<PlayerHandsData> PlayerChanged;
        public event EventHandler DatesRangeChanged;
        public event EventHandler FieldsRangeChanged;
        public event EventHandler NetIncomeMinMaxChanged;
        public event EventHandler FeltStakesChanged;
        public event EventHandler GameTypesChanged;
        public event EventHandler<int> PlayersCountChanged;

        public int PlayersCount
        {
            get
            {
                lock (players)
                    return players.Count;
            }
        }

        /// <summary>
        /// Reads every player of the players table, reports the new count and announces the reload.
        /// </summary>
        public void Load()
        {
            var loaded = "SELECT room_id, nickname FROM players".ExecuteQuery(dr => new PlayerHandsData { Player = new NicknameRoom(dr.GetString(1), (Rooms)dr.GetInt16(0)) });
            lock (players)
            {
                players.Clear();
                foreach (var player in loaded)
                    players[player.Player] = player;
            }

            PlayersCountChanged?.Invoke(this, PlayersCount);
            global::Common.Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(null);
        }
    }
}
