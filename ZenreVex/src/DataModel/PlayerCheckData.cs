using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's filter checks in one hand: the check data by filter id, for the filters where the
    /// player had an opportunity.
    /// </summary>
    public class PlayerCheckData
    {
        public NicknameRoom Player;

        public Dictionary<int, CheckFilterData> FilterDatas = new Dictionary<int, CheckFilterData>();
    }
}
