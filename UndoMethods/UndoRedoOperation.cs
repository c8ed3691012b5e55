namespace UndoMethods
{
    /// <summary>
    /// The inverse of a change: called with the data pushed beside it, it puts the earlier state
    /// back (and usually pushes its own inverse, which lands on the opposite stack).
    /// </summary>
    public delegate void UndoRedoOperation<T>(T undoData);
}
