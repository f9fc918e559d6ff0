using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player of the players repository.
    /// </summary>
    public class PlayerHandsData
    {
        public NicknameRoom Player;
    }
}
