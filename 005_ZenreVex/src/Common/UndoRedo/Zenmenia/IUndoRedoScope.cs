namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// An editor part that records its edits in an undo/redo history.
    /// </summary>
    public interface IUndoRedoScope
    {
        UndoRedoManager UndoRedoManager { get; set; }
    }
}
