using ClientServerCommon;
using Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// The licence server's address as ServerInfo reads it: "ip port filePort". It defaults to this machine, where the
    /// licence server stand-in (stubs/LicenseServer) listens on the same port.
    /// </summary>
    [ProtoContract]
    public class ConfigLicenseServer : SingleFileObject<ConfigLicenseServer>
    {
        public static ConfigLicenseServer I { [MethodImpl(MethodImplOptions.NoInlining)] get { return _i ?? (_i = new ConfigLicenseServer().Load()); } }
        private static ConfigLicenseServer _i;

        [ProtoMember(1)]
        public string Server = "127.0.0.1 47010 47011";

        public ServerInfo ServerInfo
        {
            get { return ServerInfo.Parse(this.Server); }
        }
    }
}
