using System.IO;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Reads and writes one object as a protobuf file.
    /// </summary>
    public class SaveLoadObjectProto : SaveLoadObjectBase
    {
        /// <summary>
        /// A missing file gives null.
        /// </summary>
        public override T LoadObject<T>(string path)
        {
            if (!File.Exists(path))
                return null;

            using (var stream = File.OpenRead(path))
                return Serializer.Deserialize<T>(stream);
        }

        /// <summary>
        /// Writes to a temporary file first, so a failed write leaves the old file whole.
        /// </summary>
        public override void SaveObject<T>(string path, T obj)
        {
            DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(path));
            var temp = path + ".tmp";
            using (var stream = File.Create(temp))
                Serializer.Serialize(stream, obj);
            File.Copy(temp, path, true);
            File.Delete(temp);
        }
    }
}
