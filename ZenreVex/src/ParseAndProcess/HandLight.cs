using ZenreVex.DataModel;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Per-hand data as plain public fields, with no checks on what they hold.
    /// </summary>
    public class HandLight
    {
        public Rooms Room;
        public StringBuilder HH;
        public List<PlayerBaseStatsData> BaseStatsDatas;
        public DateTime DatePlayed;
        public long GameNumber;
        public bool ErrorOccured;

        public PlayerBaseStatsData GetPlayer(string nickname)
        {
            // Returns null when no entry matches; SingleOrDefault throws if two entries share the
            // nickname, so nicknames must be unique.
            return BaseStatsDatas.SingleOrDefault(p => p.Nickname == nickname);
        }
    }
}
