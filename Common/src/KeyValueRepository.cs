/*
 * Holds values in a dictionary keyed by each value's Key, filled from one protobuf file by the
 * Items getter the first time it is read. Get, Save and LoadAll all lock the instance and reach
 * the data only through Items, so the file is read under that lock. Save rewrites the whole stored
 * list on every call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// Values by key, kept in one protobuf file named after the repository class in the settings
    /// folder; read on first use, written on each save.
    /// </summary>
    public class KeyValueRepository<TKey, TValue> where TValue : class, IHasKey<TKey>
    {
        private Dictionary<TKey, TValue> items;

        public string FilePath
        {
            get { return Path.Combine(SingleFileObject.Directory, GetType().Name + ".dat"); }
        }

        public TValue Get(TKey key)
        {
            lock (this)
            {
                TValue value;
                return Items.TryGetValue(key, out value) ? value : null;
            }
        }

        public void Save(TValue value)
        {
            lock (this)
            {
                // Reading Items loads the file first if it has not been loaded, and a value whose
                // Key is already present replaces the old entry.
                Items[value.Key] = value;
                Directory.CreateDirectory(SingleFileObject.Directory);
                // The list is serialized to a temporary file and only then copied over the real
                // file, so an exception while writing leaves the previous file as it was.
                var temp = FilePath + ".tmp";
                using (var stream = File.Create(temp))
                    Serializer.Serialize(stream, Items.Values.ToList());
                File.Copy(temp, FilePath, true);
                File.Delete(temp);
            }
        }

        /// <summary>Reads the stored items now rather than on first use.</summary>
        public void LoadAll()
        {
            lock (this)
            {
                // Dropping the dictionary makes the Items getter below rebuild it from the file,
                // replacing whatever was held in memory.
                items = null;
                var loaded = Items;
            }
        }

        private Dictionary<TKey, TValue> Items
        {
            get
            {
                if (items == null)
                {
                    items = new Dictionary<TKey, TValue>();
                    // With no file the dictionary stays empty; when the file holds two values with
                    // the same key, the later one wins.
                    if (File.Exists(FilePath))
                        using (var stream = File.OpenRead(FilePath))
                            foreach (var value in Serializer.Deserialize<List<TValue>>(stream))
                                items[value.Key] = value;
                }

                return items;
            }
        }
    }
}
