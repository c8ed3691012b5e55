using System;
using System.Collections.Generic;
using System.Linq;

namespace UndoMethods
{
    /// <summary>
    /// The process-wide undo and redo stacks. A change pushes its inverse: pushed in normal work it
    /// goes onto the undo stack and empties the redo stack; pushed while an undo runs it goes onto
    /// the redo stack, and pushed while a redo runs back onto the undo stack, so the two keep
    /// swapping. The stacks keep at most MaxItems entries each; the oldest are dropped.
    /// </summary>
    public class UndoRedoManager
    {
        public delegate void OnStackStatusChanged(bool hasItems);

        private static readonly object instanceLock = new object();
        private static UndoRedoManager instance;

        // Index 0 is the top of each stack (the next one to run), so the lists read newest first.
        private readonly List<IUndoRedoRecord> undoStack = new List<IUndoRedoRecord>();
        private readonly List<IUndoRedoRecord> redoStack = new List<IUndoRedoRecord>();
        private bool undoing;
        private bool redoing;
        private int maxItems;

        public event OnStackStatusChanged UndoStackStatusChanged;
        public event OnStackStatusChanged RedoStackStatusChanged;

        protected UndoRedoManager()
        {
            maxItems = 20;
        }

        public static UndoRedoManager Instance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                    instance = new UndoRedoManager();
                return instance;
            }
        }

        /// <summary>How many steps each stack keeps (at least 1).</summary>
        public int MaxItems
        {
            get { return maxItems; }
            set
            {
                maxItems = Math.Max(1, value);
                Trim(undoStack);
                Trim(redoStack);
            }
        }

        public bool HasUndoOperations { get { return undoStack.Count > 0; } }

        public bool HasRedoOperations { get { return redoStack.Count > 0; } }

        /// <summary>The undo steps, newest first.</summary>
        public List<IUndoRedoRecord> UndoStack { get { return undoStack; } }

        /// <summary>The redo steps, newest first; a caller may remove one it replaces.</summary>
        public List<IUndoRedoRecord> RedoStack { get { return redoStack; } }

        public bool IsUndoing { get { return undoing; } }

        public bool IsRedoing { get { return redoing; } }

        public void Push<T>(UndoRedoOperation<T> operation, T undoData, string name)
        {
            Push(new UndoRedoRecord<T>(operation, undoData, name));
        }

        public void Push<T>(UndoRedoOperation<T> operation, T undoData)
        {
            Push(operation, undoData, string.Empty);
        }

        public void Push(IUndoRedoRecord record)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            if (undoing)
            {
                redoStack.Insert(0, record);
                Trim(redoStack);
            }
            else if (redoing)
            {
                undoStack.Insert(0, record);
                Trim(undoStack);
            }
            else
            {
                // A new user change makes the redo history meaningless.
                undoStack.Insert(0, record);
                Trim(undoStack);
                redoStack.Clear();
            }
            // A step pushed by a running undo/redo is announced when that undo/redo ends.
            if (!undoing && !redoing)
                RaiseStatus();
        }

        /// <summary>Runs the newest undo step; what it pushes becomes the redo step.</summary>
        public void Undo()
        {
            if (undoStack.Count == 0)
                return;
            IUndoRedoRecord record = undoStack[0];
            undoStack.RemoveAt(0);
            undoing = true;
            try
            {
                record.Execute();
            }
            finally
            {
                undoing = false;
                RaiseStatus();
            }
        }

        /// <summary>Runs the newest redo step; what it pushes becomes the undo step.</summary>
        public void Redo()
        {
            if (redoStack.Count == 0)
                return;
            IUndoRedoRecord record = redoStack[0];
            redoStack.RemoveAt(0);
            redoing = true;
            try
            {
                record.Execute();
            }
            finally
            {
                redoing = false;
                RaiseStatus();
            }
        }

        /// <summary>The undo steps' names, newest first.</summary>
        public IEnumerable<string> GetUndoStackInformation()
        {
            return undoStack.Select(p => p.Name).ToList();
        }

        /// <summary>The redo steps' names, newest first.</summary>
        public IEnumerable<string> GetRedoStackInformation()
        {
            return redoStack.Select(p => p.Name).ToList();
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
            RaiseStatus();
        }

        private void Trim(List<IUndoRedoRecord> stack)
        {
            if (stack.Count > maxItems)
                stack.RemoveRange(maxItems, stack.Count - maxItems);
        }

        private void RaiseStatus()
        {
            OnStackStatusChanged undoHandler = UndoStackStatusChanged;
            if (undoHandler != null)
                undoHandler(undoStack.Count > 0);
            OnStackStatusChanged redoHandler = RedoStackStatusChanged;
            if (redoHandler != null)
                redoHandler(redoStack.Count > 0);
        }
    }
}
