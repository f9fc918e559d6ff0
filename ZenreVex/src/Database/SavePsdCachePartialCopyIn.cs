using Common;
using Common.Services;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>
    /// Writes partial statistics (PsdPartialCache) by binary COPY into the table players_statistics_partial,
    /// from which they are added to the players' statistics.
    /// </summary>
    public class SavePsdCachePartialCopyIn : PgCopyIn<PlayersStatisticsData>
    {
        public const string TableName = "players_statistics_partial";

        public SavePsdCachePartialCopyIn()
            : base($"COPY {TableName} (room_id, nickname, data) FROM STDIN (FORMAT BINARY)")
        {
        }

        protected override void WriteIntoStream(PlayersStatisticsData item, NpgsqlBinaryImporter writer)
        {
            writer.Write((short)item.Player.Room, NpgsqlDbType.Smallint);
            writer.Write(item.Player.Nickname, NpgsqlDbType.Text);
            writer.Write(ProtoHelper.SerializeToBytes(item), NpgsqlDbType.Bytea);
        }
    }
}
