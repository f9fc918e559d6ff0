using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The table of named large objects: each row points at one large object (oid) holding a blob.
    /// </summary>
    public static class LargeObjectsTableHelper
    {
        public const string TableName = "large_objects";

        public static void CreateTableIfNotExists()
        {
            if (PgDatabaseHelper.TableExists(TableName))
                return;

            QueryExtensions.ExecuteNonQuery($@"CREATE TABLE {TableName}
            (
                name text PRIMARY KEY,
                data oid
            );");
        }
    }
}
