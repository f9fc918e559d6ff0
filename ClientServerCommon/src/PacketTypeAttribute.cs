using System;

namespace ClientServerCommon
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PacketTypeAttribute : Attribute
    {
        public PacketTypeAttribute(PacketTypes type)
        {
            Type = type;
        }

        public PacketTypes Type { get; private set; }
    }
}
