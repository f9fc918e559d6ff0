namespace ZenreVex.Hud
{
    /// <summary>
    /// The live-table messages a dynamic hand was built from, numbered over all tables and on its
    /// own table.
    /// </summary>
    public class DynamicMessagesSequence
    {
        public int IndexOverall;

        public int IndexOnTable;
    }
}
