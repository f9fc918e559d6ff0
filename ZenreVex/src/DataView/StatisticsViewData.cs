using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What one stats view shows: the player, the game type and its statistics, the player's
    /// notes and the hand being played. StatData is set for the view of a single filter (a stat
    /// popup); Clone copies shallowly.
    /// </summary>
    public class StatisticsViewData : ICloneable<StatisticsViewData>
    {
        public string Nickname;
        public NicknameRoom Player;
        public GameTypeOption GameTypeOption;
        public GameTypeStatData GameTypeStatData;
        public StatData StatData;
        public PlayerNotes PlayerNotes;
        public Hand CurrentHand;

        /// <summary>
        /// The filters that have notes of the player (stat cells show a marker for them).
        /// </summary>
        public HashSet<int> FilterIdsWithNotes;

        public StatisticsViewData Clone()
        {
            return (StatisticsViewData)MemberwiseClone();
        }

        public StatisticsViewData WithStatData(StatData statData)
        {
            StatData = statData;
            return this;
        }
    }
}
