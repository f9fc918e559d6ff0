using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The players whose hands a report or a sessions list shows: one player, or the players of an
    /// alias.
    /// </summary>
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
