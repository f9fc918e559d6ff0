using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The filter checks of one hand, per player.
    /// </summary>
    public class BuildStatsHandData
    {
        public List<PlayerCheckData> PlayerDatas = new List<PlayerCheckData>();
    }
}
