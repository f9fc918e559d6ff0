/*
 * Saves parsed hands into the handhistory table in two ways, and both add the number of stored
 * rows to a hand counter. SaveHandLightService collects rows as text for one multi-row INSERT,
 * holding a lock on a shared StringBuilder. It sends them when the count passes CacheMaxSize or
 * when FlushCache is called, and the same command string raises hh_count in key_value.
 * SaveHandLightServiceCopyIn streams hands through a binary COPY and adds its count through
 * DatabaseService.IncrementValue when disposed. Both paths pass hand text through StoredText, so
 * rows look the same whichever path wrote them.
 */
using Common;
using Common.Services;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Globalization;
using NpgsqlTypes;

namespace ZenreVex.ParseAndProcess
{
    public class SaveHandLightService : ISaveHandLightService
    {
        private int _cacheMaxSize;
        private int _cacheSize;

        /// <summary>
        /// Zero turns the automatic flush off; otherwise a flush starts once CacheSize exceeds it,
        /// so with 100 the 101st hand triggers one.
        /// </summary>
        public int CacheMaxSize
        {
            get => _cacheMaxSize;
            set => _cacheMaxSize = value;
        }

        public int CacheSize
        {
            get => _cacheSize;
            private set => _cacheSize = value;
        }

        /// <summary>
        /// Whether this is null at flush time chooses the column list for every cached row, so it
        /// must not change while rows wait in the cache.
        /// </summary>
        public string ImportNmbStr = null;
        private StringBuilder _cache = new StringBuilder();
        public void AddHandToCache(HandLight hand)
        {
            lock (_cache)
            {
                // Each row starts with "\n(" and ends with "),"; for two hands the cache reads
                // "\n(...),\n(...),", and FlushCache drops that final comma.
                _cache.Append("\n(");
                _cache.Append((short)hand.Room);
                _cache.Append(",");
                _cache.Append(hand.GameNumber);
                // The same text and date as SaveHandLightServiceCopyIn writes: "\n" line ends, no tabs
                // or NULs; an E'' string keeps the backslashes.
                _cache.Append(",E'");
                _cache.Append(SaveHandLightServiceCopyIn.StoredText(hand).Replace("\\", "\\\\").Replace("'", "''"));
                _cache.Append("','");
                // Six fractional digits keep microseconds, which is the precision of a PostgreSQL
                // timestamp.
                _cache.Append(hand.DatePlayed.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture));
                _cache.Append("'");

                if (ImportNmbStr != null)
                {
                   _cache.Append(",");
                   _cache.Append(ImportNmbStr);
                }
                _cache.Append("),");
                CacheSize++;
            }

            if (CacheMaxSize != 0 && CacheSize > CacheMaxSize)
                FlushCache();
        }

        public void FlushCache()
        {
            lock (_cache)
            {
                try
                {
                    // An empty cache sends nothing, so the counter update is not run with zero.
                    if (CacheSize <= 0)
                        return;
                    string valString = _cache.ToString().CutLastChar();

                    // The UPDATE goes in the same command, so the rows and the counter increase of
                    // CacheSize are sent together.
                    string query = "INSERT INTO handhistory (room_id, gamenumber, hh, date_played" +
                                (ImportNmbStr != null ? ",last_import_nmb" : null) + ") VALUES" + valString +
                                string.Format(";" +
                                            "\nUPDATE key_value SET value = value + {0} where key = 'hh_count'", CacheSize);

                    using (var connection = ConnectionProvider.GetOpened())
                    using (var command = new NpgsqlCommand(query, connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    // Cleared only once stored, so a failed flush keeps its hands and count for the next one.
                    _cache.Clear();
                    CacheSize = 0;
                }
                catch (Exception e)
                {
                    LogSessions.Import.LogExceptionUnique("in SaveHandLight.FlushCache", e);
                }
            }
        }


    }
    public class SaveHandLightServiceCopyIn : PgCopyIn<HandLight>
    {
        private readonly int _importNmb;
        private static string _strDelim;

        public SaveHandLightServiceCopyIn(int importNmb) : base("COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
        {
            _importNmb = importNmb;
        }

        /// <summary>
        /// Ends the COPY, then adds the written hands to hh_count, as the INSERT of SaveHandLightService does.
        /// </summary>
        public override void Dispose()
        {
            // Only hands written since the last Dispose are counted, so with Count at 50, a second
            // Dispose adds nothing.
            var count = Count - _countedHands;
            _countedHands = Count;
            base.Dispose();
            if (count > 0)
                DatabaseService.IncrementValue(DatabaseService.HandsCountKey, count);
        }

        private int _countedHands;

        /// <summary>
        /// The write order must match the column list of the COPY statement in the constructor,
        /// since binary COPY matches values by position.
        /// </summary>
        protected override void WriteIntoStream(HandLight hand, NpgsqlBinaryImporter writer)
        {
            writer.Write(hand.DatePlayed, NpgsqlDbType.Timestamp);
            writer.Write((short)hand.Room, NpgsqlDbType.Smallint);
            writer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
            writer.Write(StoredText(hand), NpgsqlDbType.Text);
            writer.Write(_importNmb, NpgsqlDbType.Integer);
        }

        public static string StoredText(HandLight hand)
        {
            // Turns CRLF into LF and strips tabs and NULs; PostgreSQL text values cannot hold a
            // NUL character.
            return hand.HH.ToString().Replace("\r\n", "\n").Remove(_strDelim).Remove("\0");
        }

        static SaveHandLightServiceCopyIn()
        {
            // Character 9 is the tab, which StoredText removes from hand text.
            char dChar = (char)9;
            _strDelim = dChar.ToString();
        }
    }
}
