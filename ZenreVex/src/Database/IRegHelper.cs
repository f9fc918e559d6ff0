using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells regular players from recreational ones ("fish") for a game type.
    /// </summary>
    public interface IRegHelper
    {
        bool IsReg(string nickname, Rooms room, GameTypeOption gameType);
    }
}
