using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// An operation that reverses an edit by calling an action on the object that was edited.
    /// </summary>
    public class UndoRedoOperation<T> : IUndoRedoOperation
    {
        private readonly Action<T> action;

        public UndoRedoOperation(Action<T> action)
        {
            this.action = action;
        }

        public T Target { get; set; }

        public string Name { get; set; }

        public void Execute()
        {
            action(Target);
        }
    }
}
