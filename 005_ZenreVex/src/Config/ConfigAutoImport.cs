using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Automatic import: the watched folders, the archive and the side tracker's database.
    /// </summary>
    [ProtoContract]
    public class ConfigAutoImport : SingleFileObject<ConfigAutoImport>
    {
        public static ConfigAutoImport I { get { return _i ?? (_i = new ConfigAutoImport().Load()); } }
        private static ConfigAutoImport _i;

        [ProtoMember(1)]
        public List<string> AutoImportFolders = new List<string>();

        [ProtoMember(2)]
        public bool EnableArchive;

        [ProtoMember(3)]
        public string ArchiveDirectory;

        [ProtoMember(4)]
        public bool EnableImportFromSideTracker;

        [ProtoMember(5)]
        public string SideDatabaseName;

        [ProtoMember(6, IsRequired = true)]
        public double FreshHandsPeriodMin = 60;

        [ProtoMember(7, IsRequired = true)]
        public int MonitorNewHandsIntervalMs = 1000;
    }
}
