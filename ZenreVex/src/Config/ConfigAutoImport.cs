using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Database;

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

        private Lazy<ISideTrackerService> _sideTrackerService;
        private string _sideTrackerServiceDatabase;

        /// <summary>
        /// The service of the side tracker's database (SideDatabaseName on the program's database
        /// server), found on first read; null when there is no name or that database is no tracker's. One
        /// service is kept while the name stays, so that it remembers the hands already read.
        /// </summary>
        public Lazy<ISideTrackerService> SideTrackerService
        {
            get
            {
                var databaseName = SideDatabaseName;
                if (_sideTrackerService == null || _sideTrackerServiceDatabase != databaseName)
                {
                    _sideTrackerServiceDatabase = databaseName;
                    _sideTrackerService = new Lazy<ISideTrackerService>(() => databaseName == null ? null : SideTrackersHelper.GetSideTrackerService(ConfigDbServer.I.ServerConnection, databaseName));
                }

                return _sideTrackerService.Value == null ? null : _sideTrackerService;
            }
        }
    }
}
