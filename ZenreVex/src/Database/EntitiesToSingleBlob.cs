using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Entities by id, kept in memory and saved together as one protobuf blob: a large object named
    /// after the repository in the table of large objects (LargeObjectsTableHelper).
    /// </summary>
    public class EntitiesToSingleBlob<T>
    {
        private readonly Func<T, long> getId;
        private Dictionary<long, T> entities = new Dictionary<long, T>();

        /// <param name="getId">the entity's id</param>
        public EntitiesToSingleBlob(Func<T, long> getId)
        {
            this.getId = getId;
        }

        public string BlobName
        {
            get { return GetType().Name; }
        }

        public T Get(long id)
        {
            T entity;
            lock (entities)
                return entities.TryGetValue(id, out entity) ? entity : default(T);
        }

        public List<T> GetAll()
        {
            lock (entities)
                return entities.Values.ToList();
        }

        public void AddOrUpdate(T entity)
        {
            lock (entities)
                entities[getId(entity)] = entity;
        }

        /// <summary>
        /// Reads the saved blob; without one the repository stays empty.
        /// </summary>
        public void Load()
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand($"SELECT lo_get(data) FROM {LargeObjectsTableHelper.TableName} WHERE name = @name", connection))
            {
                command.Parameters.AddWithValue("name", BlobName);
                var data = command.ExecuteScalar() as byte[];
                var loaded = data == null ? new List<T>() : ProtoHelper.Deserialize<List<T>>(data) ?? new List<T>();
                lock (entities)
                    entities = loaded.ToDictionary(getId);
            }
        }

        /// <summary>
        /// Writes all entities as a new large object in place of the old one.
        /// </summary>
        public void Save()
        {
            var data = ProtoHelper.SerializeToBytes(GetAll());
            using (var connection = ConnectionProvider.GetOpened())
            using (var transaction = connection.BeginTransaction())
            using (var command = new NpgsqlCommand(
                $@"SELECT lo_unlink(data) FROM {LargeObjectsTableHelper.TableName} WHERE name = @name;
                   DELETE FROM {LargeObjectsTableHelper.TableName} WHERE name = @name;
                   INSERT INTO {LargeObjectsTableHelper.TableName} (name, data) VALUES (@name, lo_from_bytea(0, @data));",
                connection,
                transaction))
            {
                command.Parameters.AddWithValue("name", BlobName);
                command.Parameters.AddWithValue("data", data);
                command.ExecuteNonQuery();
                transaction.Commit();
            }
        }

        public void ClearAndSave()
        {
            lock (entities)
                entities.Clear();
            Save();
        }
    }
}
