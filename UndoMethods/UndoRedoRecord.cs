/*
 * Binds an operation to its data so the undo manager can store the step and later run it through
 * Execute.
 */
using System;

namespace UndoMethods
{
    /// <summary>
    /// An operation together with the data it is called with.
    /// </summary>
    public class UndoRedoRecord<T> : IUndoRedoRecord
    {
        private readonly UndoRedoOperation<T> operation;
        private readonly T undoData;

        public UndoRedoRecord(UndoRedoOperation<T> operation, T undoData, string name)
        {
            if (operation == null)
                throw new ArgumentNullException("operation");
            this.operation = operation;
            this.undoData = undoData;
            // A null name is stored as empty, so name lists never hold null.
            Name = name ?? string.Empty;
        }

        public string Name { get; private set; }

        public void Execute()
        {
            operation(undoData);
        }
    }
}
