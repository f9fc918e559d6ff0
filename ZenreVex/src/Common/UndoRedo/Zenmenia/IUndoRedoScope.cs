namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// A part of the editor with its own undo/redo history.
    /// </summary>
    public interface IUndoRedoScope
    {
        UndoRedoManager UndoRedoManager { get; }
    }
}
