using System;
using Npgsql;
using ZenreVex.Database;

namespace Common.Services
{
    /// <summary>
    /// Writes items into a table of the program's own database by binary COPY: the subclass gives the
    /// COPY command and writes one item's columns; each Write is one row. The connection opens on the
    /// first Write, and Dispose ends the COPY, so the rows are stored only then.
    /// </summary>
    public abstract class PgCopyIn<T> : IDisposable
    {
        private readonly string copyCommand;
        private NpgsqlConnection connection;
        private NpgsqlBinaryImporter writer;

        /// <param name="copyCommand">e.g. "COPY handhistory (date_played, room_id) FROM STDIN (FORMAT BINARY)"</param>
        protected PgCopyIn(string copyCommand)
        {
            this.copyCommand = copyCommand;
        }

        /// <summary>The rows written so far.</summary>
        public int Count { get; private set; }

        protected abstract void WriteIntoStream(T item, NpgsqlBinaryImporter writer);

        public void Write(T item)
        {
            if (writer == null)
            {
                connection = ConnectionProvider.GetOpened();
                writer = connection.BeginBinaryImport(copyCommand);
            }

            writer.StartRow();
            WriteIntoStream(item, writer);
            Count++;
        }

        public virtual void Dispose()
        {
            if (writer != null)
            {
                writer.Complete();
                writer.Dispose();
                writer = null;
            }

            connection?.Dispose();
            connection = null;
        }
    }
}
