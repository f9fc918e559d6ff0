/*
 * Wraps protobuf-net's Serializer. SerializeToBytes writes an object into a memory buffer,
 * Deserialize reads one back from such bytes, and CloneByProto makes a copy through a protobuf
 * write and read.
 */
using System.IO;
using ProtoBuf;

namespace Common
{
    public static class ProtoHelper
    {
        public static byte[] SerializeToBytes<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                // ToArray returns only the bytes written, not the buffer's spare capacity.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A deep copy made by writing and reading the object through protobuf.
        /// </summary>
        public static T CloneByProto<T>(this T obj)
        {
            return Serializer.DeepClone(obj);
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }
    }
}
