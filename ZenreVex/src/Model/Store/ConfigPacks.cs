using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The pack maker's key (32 bytes) and IV (16 bytes) for locking filters.
    /// </summary>
    [ProtoContract]
    public class ConfigPacks : SingleFileObject<ConfigPacks>
    {
        public static ConfigPacks I { get { return _i ?? (_i = new ConfigPacks().Load()); } }
        private static ConfigPacks _i;

        [ProtoMember(1)]
        public byte[] Key;

        [ProtoMember(2)]
        public byte[] IV;
    }
}
