/*
 * Brings the configured PostgreSQL database to the expected schema: it creates the database if
 * absent, then creates each table only when it does not exist yet. The key-value table is seeded
 * with the hand count row and the database version only when that table is created, so an existing
 * database keeps its stored values. Existing tables are never altered, so a column added to one of
 * these CREATE statements reaches only newly created tables.
 */
using Common;
using Npgsql;
using ZenreVex.Migration;

namespace ZenreVex.Database
{
    public class UpdateDbHelper
    {
        public static void Update()
        {
            var config = ConfigDbServer.I;
            // The database is created first because every later step works on tables inside it.
            if (PgDatabaseHelper.DatabaseExists(config.DatabaseName, config.ServerConnection) == false)
            {
                PgDatabaseHelper.CreateDatabase(config.DatabaseName, config.ServerConnection);
            }

            if (PgDatabaseHelper.TableExists(DatabaseService.KeyValueTable) == false)
            {
                QueryExtensions.ExecuteNonQuery($@" CREATE TABLE {DatabaseService.KeyValueTable}
            (
                key text PRIMARY KEY,
                value bigint NOT NULL DEFAULT 0
            );");
                // The hand count row must exist: the INSERT of hands only updates it.
                DatabaseService.IncrementValue(DatabaseService.HandsCountKey, 0);
                // The version is written only when this table is first created, so a database that
                // already has the table keeps its stored version.
                DatabaseService.SetValue(DatabaseService.DbVersionKey, VersionChecker.DbVersion);
            }

            if (PgDatabaseHelper.TableExists("handhistory") == false)
            {
                // The composite index on (room_id, gamenumber) lets a hand be looked up by room
                // and game number through an index.
                QueryExtensions.ExecuteNonQuery(@" CREATE TABLE handhistory
            (
                hh_id serial PRIMARY KEY,
                room_id smallint,
                gamenumber bigint,
                hh text,
                date_played timestamp,
                last_import_nmb integer
            );
            CREATE INDEX handhistory_room_gamenumber ON handhistory (room_id, gamenumber);");
            }

            if (PgDatabaseHelper.TableExists("players") == false)
            {
                // The primary key is room plus nickname, so the same nickname in two rooms gives
                // two separate rows.
                QueryExtensions.ExecuteNonQuery(@" CREATE TABLE players
            (
                room_id smallint NOT NULL,
                nickname text NOT NULL,
                vpip_cases integer NOT NULL DEFAULT 0,
                pfr_cases integer NOT NULL DEFAULT 0,
                vpip_opps integer NOT NULL DEFAULT 0,
                limp_cases integer NOT NULL DEFAULT 0,
                limp_opps integer NOT NULL DEFAULT 0,
                hands integer NOT NULL DEFAULT 0,
                PRIMARY KEY (room_id, nickname)
            );");
            }

            // The players' statistics (PsdCache) and the partial ones written in bulk (PsdPartialCache).
            if (PgDatabaseHelper.TableExists(PsdCache.TableName) == false)
            {
                QueryExtensions.ExecuteNonQuery($@" CREATE TABLE {PsdCache.TableName}
            (
                room_id smallint NOT NULL,
                nickname text NOT NULL,
                data bytea,
                PRIMARY KEY (room_id, nickname)
            );");
            }

            if (PgDatabaseHelper.TableExists(SavePsdCachePartialCopyIn.TableName) == false)
            {
                // Unlike the table above, this one has no primary key, so it can hold several rows
                // for the same room and nickname.
                QueryExtensions.ExecuteNonQuery($@" CREATE TABLE {SavePsdCachePartialCopyIn.TableName}
            (
                room_id smallint NOT NULL,
                nickname text NOT NULL,
                data bytea
            );");
            }

            var tableName = "reports";
            // The data column is an oid, which refers to a PostgreSQL large object rather than
            // holding the bytes inline.
            if (PgDatabaseHelper.TableExists(tableName) == false)
            {
                // Created only when absent, so running this on every upgrade is repeatable.
                QueryExtensions.ExecuteNonQuery($@" CREATE TABLE {tableName}
            (
                report_id integer PRIMARY KEY,
                header text,
                data oid
            );");
            }
        }
    }
}
