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
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }
    }
}
