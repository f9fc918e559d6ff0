using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    public enum Languages
    {
        English = 1,
        Russian = 2
    }

    /// <summary>
    /// The language the user chose; null follows the system's language.
    /// </summary>
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        public static ConfigLanguage I { [MethodImpl(MethodImplOptions.NoInlining)] get { return _i ?? (_i = new ConfigLanguage().Load()); } }
        private static ConfigLanguage _i;

        [ProtoMember(1)]
        public Languages? CustomLanguage;
    }
}
