using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A reg helper that takes every player for a fish, for hands shown outside the statistics
    /// (marked hands, notes).
    /// </summary>
    public class RegHelper_EveryoneFish : IRegHelper
    {
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameType)
        {
            return false;
        }
    }
}
