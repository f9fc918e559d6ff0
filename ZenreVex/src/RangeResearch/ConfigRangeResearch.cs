/*
 * Defines a protobuf-serializable settings object for range research, reached through a lazily
 * created shared instance that holds a report popup profile id.
 */
using Common;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        /// <summary>
        /// The first read creates an instance and calls Load, then caches the result in _i so later
        /// reads return the same object.
        /// </summary>
        public static ConfigRangeResearch I { [MethodImpl(MethodImplOptions.NoInlining)] get { return _i ?? (_i = new ConfigRangeResearch().Load()); } }
        private static ConfigRangeResearch _i;

        [ProtoMember(1)]
        public int ReportPopupProfileId;
    }
}
