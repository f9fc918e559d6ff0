/*
 * Answer describing a table: its title and name, game type flags, blind size, optional buy-in and
 * whether it exceeds the license.
 */
using ProtoBuf;

namespace ClientServerCommon
{
    [PacketType(PacketTypes.TableTitleData)]
    [ProtoContract]
    public class TableTitleData
    {
        [ProtoMember(1)]
        public string TableTitle;

        [ProtoMember(2)]
        public string TableName;

        [ProtoMember(3)]
        public bool IsLimit;

        [ProtoMember(4)]
        public bool IsOmaha;

        [ProtoMember(5)]
        public bool IsCap;

        [ProtoMember(6)]
        public bool IsZoom;

        [ProtoMember(7)]
        public bool IsTourney;

        [ProtoMember(8)]
        public bool IsHoldem;

        /// <summary>
        /// Member numbers jump from 8 to 10; existing numbers must not change or peers will misread
        /// the fields.
        /// </summary>
        [ProtoMember(10)]
        public bool IsOutOfLicenseLimits;

        /// <summary>
        /// Nullable, so a missing buy-in arrives as null rather than zero.
        /// </summary>
        [ProtoMember(11)]
        public double? BuyIn;

        [ProtoMember(12)]
        public double BBAmount;

        [ProtoMember( 13 )]
        public bool IsPotLimit;
    }
}
