namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The size of a new table, as the starting dialog passes it to the page's add-table command.
    /// </summary>
    public class CreateTableCommandParameter
    {
        public int Columns;

        public int Rows;

        public CreateTableCommandParameter(int columns, int rows)
        {
            Columns = columns;
            Rows = rows;
        }
    }
}
