using ClientServerCommon;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads a room's table window title: the table name and the kind of game.
    /// </summary>
    public interface ITableTitleDataHelper
    {
        TableTitleData GetData(string tableTitle);
    }
}
