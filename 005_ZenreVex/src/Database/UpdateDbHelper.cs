using Common;
using Npgsql;

namespace ZenreVex.Database
{
    public class UpdateDbHelper
    {
        public static void Update()
        {
            var tableName = "reports";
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
