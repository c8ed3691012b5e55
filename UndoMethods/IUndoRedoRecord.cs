namespace UndoMethods
{
    /// <summary>
    /// One step on the undo or redo stack: a name that describes it and the work that reverts it.
    /// </summary>
    public interface IUndoRedoRecord
    {
        string Name { get; }

        void Execute();
    }
}
