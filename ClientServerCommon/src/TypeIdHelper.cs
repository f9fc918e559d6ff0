using System;
using System.Linq;
using System.Reflection;
using ClientServerCommon;

namespace Common
{
    /// <summary>
    /// Maps a packet's type number (the tag of its length prefix) to its class, by PacketTypeAttribute.
    /// It lives beside the packets because it needs their attribute.
    /// </summary>
    public static class TypeIdHelper
    {
        private static readonly Type[] Types = typeof(PacketTypeAttribute).Assembly.GetTypes()
            .Where(t => t.GetCustomAttribute<PacketTypeAttribute>() != null)
            .ToArray();

        public static Type GetType(int typeId)
        {
            return Types.FirstOrDefault(t => (int)t.GetCustomAttribute<PacketTypeAttribute>().Type == typeId);
        }

        public static int GetTypeId(Type type)
        {
            return (int)type.GetCustomAttribute<PacketTypeAttribute>().Type;
        }
    }
}
