using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A reg helper that counts every player as a fish; for hands processed outside the players'
    /// statistics (samples, previews).
    /// </summary>
    public class RegHelper_EveryoneFish : IRegHelper
    {
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameType)
        {
            return false;
        }
    }
}
