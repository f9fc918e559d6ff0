namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// One step that UndoRedoManager can replay.
    /// </summary>
    public interface IUndoRedoOperation
    {
        string Name { get; }

        void Execute();
    }
}
