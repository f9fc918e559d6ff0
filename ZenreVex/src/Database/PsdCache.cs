/*
 * Caches each player's statistics object, keyed by NicknameRoom. GetItem and GetPsd return the
 * cached instance, or load it from players_statistics (or create an empty one) and keep it.
 * Callers share that instance, so their changes to it are what the flushes write. Both flushes
 * take a snapshot of the items under the dictionary lock, then upsert each one, and finally pass
 * the written items to PlayersRepository.Renew so the players list's summaries follow.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players' statistics in memory: a player's statistics are read from the table
    /// players_statistics on first use and written back by the flushes, which renew the stored players'
    /// winnings summaries in PlayersRepository.
    /// </summary>
    public class PsdCache : IPlayerStatisticsDataProvider
    {
        /// <summary>
        /// PlayersRepository.Load reads every stored summary from this same table.
        /// </summary>
        public const string TableName = "players_statistics";

        /// <summary>
        /// The dictionary is also the lock object for every access to it.
        /// </summary>
        protected readonly Dictionary<NicknameRoom, PlayersStatisticsData> CachedItems = new Dictionary<NicknameRoom, PlayersStatisticsData>();

        /// <summary>
        /// The player's statistics, loaded and cached on first use.
        /// </summary>
        public PlayersStatisticsData GetItem(NicknameRoom player)
        {
            // The load runs inside the lock, so simultaneous first requests for one player load it
            // only once. Meanwhile every other GetItem call waits for the database read to finish.
            lock (CachedItems)
            {
                PlayersStatisticsData psd;
                if (!CachedItems.TryGetValue(player, out psd))
                {
                    psd = LoadItem(player);
                    CachedItems.Add(player, psd);
                }

                return psd;
            }
        }

        public PlayersStatisticsData GetPsd(NicknameRoom player)
        {
            return GetItem(player);
        }

        /// <summary>
        /// The stored statistics of the player, or new empty ones.
        /// </summary>
        public virtual PlayersStatisticsData LoadItem(NicknameRoom player)
        {
            PlayersStatisticsData psd = null;
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand($"SELECT data FROM {TableName} WHERE room_id = @room AND nickname = @nickname", connection))
            {
                command.Parameters.AddWithValue("room", (short)player.Room);
                command.Parameters.AddWithValue("nickname", player.Nickname);
                var data = command.ExecuteScalar() as byte[];
                if (data != null)
                    psd = ProtoHelper.Deserialize<PlayersStatisticsData>(data);
            }

            // A missing row or NULL data gives new empty statistics. Player is set in both cases,
            // so the row that is written back matches the cache key.
            psd = psd ?? new PlayersStatisticsData();
            psd.Player = player;
            return psd;
        }

        public virtual void SavePsd(PlayersStatisticsData psd)
        {
            byte[] data;
            // Serialization locks the item itself, the same lock that Renew takes while it clones
            // the summary.
            lock (psd)
                data = ProtoHelper.SerializeToBytes(psd);

            // ON CONFLICT needs a unique constraint on (room_id, nickname); with it, a second save
            // replaces the stored data instead of adding a row.
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand(
                $@"INSERT INTO {TableName} (room_id, nickname, data) VALUES (@room, @nickname, @data)
                   ON CONFLICT (room_id, nickname) DO UPDATE SET data = EXCLUDED.data",
                connection))
            {
                command.Parameters.AddWithValue("room", (short)psd.Player.Room);
                command.Parameters.AddWithValue("nickname", psd.Player.Nickname);
                command.Parameters.AddWithValue("data", data);
                command.ExecuteNonQuery();
            }
        }

        public virtual void FlushAllItems()
        {
            List<PlayersStatisticsData> items;
            lock (CachedItems)
                items = CachedItems.Values.ToList();

            foreach (var psd in items)
            {
                SavePsd(psd);
                // The flag is cleared only after the write succeeds. If SavePsd throws, the loop
                // stops, and the remaining items and the Renew call are skipped.
                psd.IsChangedByAutoImport = false;
            }
            // Renew receives every cached item, not only the changed ones. When no
            // PlayersRepository is registered, the renewal is skipped.
            Workflow.Get<PlayersRepository>()?.Renew(items);
        }

        public bool HasChangedAfterAutoImport()
        {
            lock (CachedItems)
                return CachedItems.Values.Any(x => x.IsChangedByAutoImport);
        }

        /// <summary>
        /// Writes the statistics that auto-import changed since the last flush.
        /// </summary>
        public void FlushChangedByAutoImport()
        {
            List<PlayersStatisticsData> items;
            lock (CachedItems)
                items = CachedItems.Values.Where(x => x.IsChangedByAutoImport).ToList();

            foreach (var psd in items)
            {
                // The flag is cleared before the write, so a change marked while the write is
                // running stays marked for the next flush.
                psd.IsChangedByAutoImport = false;
                SavePsd(psd);
            }
            Workflow.Get<PlayersRepository>()?.Renew(items);
        }
    }
}
