/*
 * Stores built range reports in the reports table, one row per report id. The header is serialized
 * with protobuf and kept as base64 text. The data is kept as protobuf bytes in a PostgreSQL large
 * object whose id sits in the data column, and a null data column means the report has no data.
 * Saving deletes first, and deleting unlinks the large object before the row goes, so no object is
 * left without its row.
 */
using System;
using Npgsql;
using Common;
using ZenreVex.Database;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Keeps built range reports in the reports table (UpdateDbHelper makes it): the header as
    /// base64 protobuf text, the data as a large object.
    /// </summary>
    public class RangeResearchDbService : IRangeResearchDbService
    {
        /// <summary>
        /// A report saved again replaces the stored one and its large object.
        /// </summary>
        public void SaveReport(RangeReportResult result)
        {
            // Removes any earlier row and unlinks its large object before the insert, so one row
            // per report id remains.
            DeleteReport(result.Header.ReportId);
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("INSERT INTO reports (report_id, header, data) VALUES (@id, @header, CASE WHEN @data IS NULL THEN NULL ELSE lo_from_bytea(0, @data) END)", connection))
            {
                command.Parameters.AddWithValue("id", result.Header.ReportId);
                command.Parameters.AddWithValue("header", Convert.ToBase64String(ProtoHelper.SerializeToBytes(result.Header)));
                // lo_from_bytea(0, ...) lets the server choose the new object's id and fills the
                // object with the bytes; with null data the column stays null.
                command.Parameters.Add(new NpgsqlParameter("data", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Data != null ? ProtoHelper.SerializeToBytes(result.Data) : DBNull.Value });
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Null when the report has no data or was built for another game type.
        /// </summary>
        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            var header = GetReportHeader(reportId);
            // A missing header, or one built for another game type, ends the call here before any
            // large object is read.
            if (header == null || header.GameTypeOptionId != gameTypeOptionId)
                return null;

            byte[] bytes;
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT lo_get(data) FROM reports WHERE report_id = @id AND data IS NOT NULL", connection))
            {
                command.Parameters.AddWithValue("id", reportId);
                // lo_get returns the whole object as bytea; no row, or a null data column, yields
                // null.
                bytes = command.ExecuteScalar() as byte[];
            }

            if (bytes == null)
                return null;

            var data = ProtoHelper.Deserialize<RangeReportResultData>(bytes);
            // The observer is told once per loaded player, all at once, so progress reaches the
            // header's PlayersLoaded count.
            for (var i = 0; i < header.PlayersLoaded; i++)
                observer?.OnPlayerDataLoaded();
            return data;
        }

        public bool HasData(int reportId)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT count(*) FROM reports WHERE report_id = @id AND data IS NOT NULL", connection))
            {
                command.Parameters.AddWithValue("id", reportId);
                // count(*) returns a bigint, hence the Int64 conversion.
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
            }
        }

        public void DeleteReport(int reportId)
        {
            // Both statements run in one command, and lo_unlink runs first because the object's id
            // is lost once the row is deleted.
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT lo_unlink(data) FROM reports WHERE report_id = @id AND data IS NOT NULL; DELETE FROM reports WHERE report_id = @id", connection))
            {
                command.Parameters.AddWithValue("id", reportId);
                command.ExecuteNonQuery();
            }
        }

        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            string text;
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT header FROM reports WHERE report_id = @id", connection))
            {
                command.Parameters.AddWithValue("id", reportId);
                text = command.ExecuteScalar() as string;
            }

            if (text == null)
                return null;

            // The stored text is base64 of protobuf bytes, as SaveReport writes it.
            return ProtoHelper.Deserialize<RangeReportResultHeader>(Convert.FromBase64String(text));
        }
    }
}
