/*
 * Push wraps a lone operation in its own transaction and stores it, or adds it to the innermost
 * open transaction. Undo and Redo pop a transaction and replay it while a fresh transaction is
 * open, so the operations pushed during the replay are caught and land on the opposite stack. The
 * isUndoing and isRedoing flags decide which stack Store uses. StateChanged fires after each
 * store, replay and Clear.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// The editor's undo/redo history. Each edit pushes the operation that reverses it. An
    /// operation pushed while undoing goes to the redo stack, one pushed while redoing goes to the
    /// undo stack, and a new edit clears the redo stack. Operations pushed inside a transaction are
    /// undone and redone together.
    /// </summary>
    public class UndoRedoManager
    {
        private readonly Stack<UndoTransaction> undoStack = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> redoStack = new Stack<UndoTransaction>();
        /// <summary>
        /// The innermost open transaction is on top; a nested one that ends is added to its parent
        /// rather than stored.
        /// </summary>
        private readonly Stack<UndoTransaction> openTransactions = new Stack<UndoTransaction>();
        /// <summary>
        /// Set only inside Replay and read by Store.
        /// </summary>
        private bool isUndoing;
        private bool isRedoing;

        public event Action StateChanged;

        public bool HasUndoOperations => undoStack.Count > 0;

        public bool HasRedoOperations => redoStack.Count > 0;

        public void Push(IUndoRedoOperation operation)
        {
            if (openTransactions.Count > 0)
            {
                // Nothing is stored and StateChanged does not fire until the outermost transaction
                // ends.
                openTransactions.Peek().Add(operation);
                return;
            }

            var transaction = new UndoTransaction(operation.Name);
            transaction.Add(operation);
            Store(transaction);
        }

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name)
        {
            operation.Target = target;
            operation.Name = name;
            Push(operation);
        }

        public void Push<T>(Action<T> undo, T target, string name)
        {
            Push(new UndoRedoOperation<T>(undo), target, name);
        }

        public void StartTransaction(UndoTransaction transaction)
        {
            openTransactions.Push(transaction);
        }

        public void EndTransaction(UndoTransaction transaction)
        {
            // An end for a transaction that is not the innermost open one is ignored, so
            // transactions must end in the reverse order of their starting.
            if (openTransactions.Count == 0 || openTransactions.Peek() != transaction)
                return;

            openTransactions.Pop();
            // A block that pushed nothing leaves no undo step.
            if (transaction.IsEmpty)
                return;

            if (openTransactions.Count > 0)
                openTransactions.Peek().Add(transaction);
            else
                Store(transaction);
        }

        public void Undo()
        {
            if (!HasUndoOperations)
                return;

            Replay(undoStack.Pop(), true);
        }

        public void Redo()
        {
            if (!HasRedoOperations)
                return;

            Replay(redoStack.Pop(), false);
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
            StateChanged?.Invoke();
        }

        private void Replay(UndoTransaction transaction, bool undo)
        {
            // The reversing operations that the replayed ones push are gathered into one transaction,
            // which lands on the opposite stack.
            var reverse = new UndoTransaction(transaction.Name);
            isUndoing = undo;
            isRedoing = !undo;
            openTransactions.Push(reverse);
            try
            {
                transaction.Execute();
            }
            finally
            {
                // The finally clears the flags and the open transaction even when an operation
                // throws; the exception then passes up before either stack is touched.
                openTransactions.Pop();
                isUndoing = isRedoing = false;
            }

            // A replay whose operations push nothing drops that step from both stacks.
            if (!reverse.IsEmpty)
                (undo ? redoStack : undoStack).Push(reverse);
            StateChanged?.Invoke();
        }

        private void Store(UndoTransaction transaction)
        {
            if (isUndoing)
                redoStack.Push(transaction);
            else if (isRedoing)
                undoStack.Push(transaction);
            else
            {
                undoStack.Push(transaction);
                // A new edit outside replay discards every redoable step.
                redoStack.Clear();
            }
            StateChanged?.Invoke();
        }
    }
}
