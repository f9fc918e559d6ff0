using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's statistics in one game type: the hands played and the stat data of each filter
    /// by its id.
    /// </summary>
    [ProtoContract]
    public class GameTypeStatData
    {
        [ProtoMember(1)]
        public int GameTypeOptionId;

        [ProtoMember(2)]
        public int HandsCount;

        [ProtoMember(3)]
        public Dictionary<int, StatData> FilterStatDatas = new Dictionary<int, StatData>();

        /// <summary>
        /// The filter's data; null when the player never hit the filter in this game type.
        /// </summary>
        public StatData GetStatData(int filterId)
        {
            StatData statData;
            return FilterStatDatas.TryGetValue(filterId, out statData) ? statData : null;
        }

        public int GetOpportunities(int filterId)
        {
            return GetStatData(filterId)?.Opportunities ?? 0;
        }
    }
}
