using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// The program's own database: the server it runs on, the database's name, and the data folder of
    /// the bundled server's cluster.
    /// </summary>
    [ProtoContract]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>
    {
        /// <summary>
        /// Loaded lazily on first access; not thread-safe, so two threads may each load a copy.
        /// </summary>
        public static ConfigDbServer I { [MethodImpl(MethodImplOptions.NoInlining)] get { return _i ?? (_i = new ConfigDbServer().Load()); } }
        private static ConfigDbServer _i;

        [ProtoMember(1)]
        public ServerConnection ServerConnection = new ServerConnection();

        [ProtoMember(2)]
        public string DatabaseName = "calsalia";

        [ProtoMember(3)]
        public string DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalsaLia", "Data");
    }
}
