/*
 * Holds stat display settings as one protobuf-serialized object reached through the lazily loaded
 * singleton I. Fields marked IsRequired are written even when they hold their type's default, so a
 * saved false or zero reads back instead of reverting to the field's non-default initial value.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values are shown in the HUD and popups.
    /// </summary>
    [ProtoContract]
    public class ConfigDataViewGeneral : SingleFileObject<ConfigDataViewGeneral>
    {
        /// <summary>
        /// The first read builds a fresh instance, calls Load() on it and caches the result in _i;
        /// later reads reuse that cached object.
        /// </summary>
        public static ConfigDataViewGeneral I { get { return _i ?? (_i = new ConfigDataViewGeneral().Load()); } }
        private static ConfigDataViewGeneral _i;

        [ProtoMember(1)]
        public bool Display99InsteadOf100;

        [ProtoMember(2, IsRequired = true)]
        public bool IsOpportunitiesInScopes = true;

        [ProtoMember(3, IsRequired = true)]
        public int MaxOppsToEnableStatOpacity = 10;

        [ProtoMember(4, IsRequired = true)]
        public int MaxOppsToShowOpps = 100;

        [ProtoMember(5, IsRequired = true)]
        public double MaxValueToDisplayOneDecimal = 10;

        [ProtoMember(6, IsRequired = true)]
        public double OppsFontSize = 9;

        [ProtoMember(7)]
        public string OppsForegroundBrush = "#FF808080";

        [ProtoMember(8, IsRequired = true)]
        public double StatOpacityInCaseOfSmallSample = 0.5;
    }
}
