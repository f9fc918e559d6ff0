using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The table-title parser of a room: Full Tilt and IPoker have one; null for the other rooms, whose live hands
    /// bring the table name with them.
    /// </summary>
    public static class TableTitleDataHelperFactory
    {
        public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            switch (room)
            {
                case Rooms.FullTiltPoker:
                    return new TableTitleParserFT();
                case Rooms.IPoker:
                    return new TableTitleParserIPoker();
                default:
                    return null;
            }
        }
    }
}
