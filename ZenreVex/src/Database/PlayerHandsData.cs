using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player of the players list with the winnings summary of the player's hands.
    /// </summary>
    public class PlayerHandsData
    {
        public NicknameRoom Player;

        public PlayerWinningsSummary WinningsSummary = new PlayerWinningsSummary();
    }
}
