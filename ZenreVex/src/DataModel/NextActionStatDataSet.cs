/*
 * Splits follow-up action counts into a hero half and a villains half: Increment picks the half by
 * isHero, and Clone and AddData merge both halves key by key.
 */
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The actions that followed a stat's case: the hero's next action and the villains' answer.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet
    {
        [ProtoMember(1)]
        public NextActionStatData HerosActions = new NextActionStatData();

        [ProtoMember(2)]
        public NextActionStatData VillainsActions = new NextActionStatData();

        public void Increment(bool isHero, ActionTypes type, bool isCase = true)
        {
            (isHero ? HerosActions : VillainsActions).Increment(type, isCase);
        }

        public NextActionStatDataSet Clone()
        {
            return new NextActionStatDataSet().AddData(this);
        }

        /// <summary>
        /// Sums the counts in place and returns this, so Clone is an empty set with this one added
        /// to it.
        /// </summary>
        public NextActionStatDataSet AddData(NextActionStatDataSet other)
        {
            HerosActions.AddData(other.HerosActions);
            VillainsActions.AddData(other.VillainsActions);
            return this;
        }
    }
}
