namespace Welbevia.Macros.Common.Utilities
{
    /// <summary>
    /// How mouse movement is recorded (the record options: 0 none, 1 relative, 2 absolute); the
    /// value is also the Type stored with each recorded movement point.
    /// </summary>
    public enum MovementType
    {
        None = 0,
        Relative = 1,
        Absolute = 2,
    }
}
