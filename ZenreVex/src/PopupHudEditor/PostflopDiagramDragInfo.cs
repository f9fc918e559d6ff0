namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A postflop diagram dragged over a table: the diagram, the cells it needs and the cell it
    /// is over.
    /// </summary>
    public class PostflopDiagramDragInfo
    {
        public ZenreVex.Model.PostflopDiagramCellContent Diagram;

        public int Columns;

        public int Rows;

        public int DropColumn;

        public int DropRow;
    }
}
