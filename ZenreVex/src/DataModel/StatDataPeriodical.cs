using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Cases and opportunities of a stat within a period of days (date masks, DateExtensions.ToDateHash).
    /// </summary>
    [ProtoContract]
    public class StatDataPeriodical
    {
        [ProtoMember(1)]
        public ushort Cases;

        [ProtoMember(2)]
        public ushort Opps;

        [ProtoMember(3)]
        public ushort StartDate;

        [ProtoMember(4)]
        public ushort EndDate;

        public StatDataPeriodical Clone()
        {
            return (StatDataPeriodical)MemberwiseClone();
        }

        public StatDataPeriodical AddData(StatDataPeriodical other)
        {
            Cases += other.Cases;
            Opps += other.Opps;
            return this;
        }
    }
}
