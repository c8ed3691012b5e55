namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// The two ends of a loop in a macro: the stored LoopEvent.Type of its begin and end events.
    /// </summary>
    public enum LoopCommand
    {
        Loop = 0,
        EndLoop = 1,
    }
}
