namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// The editors' undo/redo history; the filter editor only passes it on to its parts.
    /// </summary>
    public class UndoRedoManager
    {
    }
}
