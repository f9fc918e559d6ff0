using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Operations undone and redone as one step. Made with a manager, it is opened at once and
    /// closed when disposed (using blocks); made with a name only, it is opened and closed with
    /// UndoRedoManager.StartTransaction and EndTransaction.
    /// </summary>
    public class UndoTransaction : IUndoRedoOperation, IDisposable
    {
        private readonly List<IUndoRedoOperation> operations = new List<IUndoRedoOperation>();
        private readonly UndoRedoManager manager;

        public UndoTransaction(string name)
        {
            Name = name;
        }

        public UndoTransaction(UndoRedoManager manager, string name = "") : this(name)
        {
            this.manager = manager;
            manager.StartTransaction(this);
        }

        public string Name { get; }

        public bool IsEmpty => operations.Count == 0;

        public void Add(IUndoRedoOperation operation)
        {
            operations.Add(operation);
        }

        /// <summary>Replays the operations in the reverse order of their pushing.</summary>
        public void Execute()
        {
            for (int i = operations.Count - 1; i >= 0; i--)
                operations[i].Execute();
        }

        public void Dispose()
        {
            manager?.EndTransaction(this);
        }
    }
}
