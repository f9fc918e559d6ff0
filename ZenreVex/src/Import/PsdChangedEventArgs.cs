using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// A player's statistics changed by a hand: the filters whose stats changed, in the hand's game type.
    /// </summary>
    public class PsdChangedEventArgs
    {
        public GameTypeOption GameTypeOption;

        public GameType GameType;

        public PlayersStatisticsData Psd;

        public NicknameRoom Player;

        public List<int> ChangedFiltersIds;
    }
}
