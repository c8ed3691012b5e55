namespace Common.OnBoardMemLib
{
    /// <summary>
    /// Counters are kept only for the types that OnBoardMemOperation.Add handles. Because the
    /// values are implicit, inserting a new member shifts the numeric value of every member after
    /// it, so any stored or transmitted numbers would change.
    /// </summary>
    public enum OperationTypes
    {
        /// <summary>
        /// Generic.
        /// </summary>
        Internal = 0,

        /// <summary>
        /// AddProfile operation
        /// </summary>
        AddProfile,

        /// <summary>
        /// DeleteProfile operation
        /// </summary>
        DeleteProfile,

        /// <summary>
        /// SetDpi operation
        /// </summary>
        SetDpi,

        /// <summary>
        /// SetDpiStages operation
        /// </summary>
        SetDpiStages,

        /// <summary>
        /// SetLedBrightness operation
        /// </summary>
        SetLedBrightness,

        /// <summary>
        /// SetMappings operation
        /// </summary>
        SetMappings,

        /// <summary>
        /// AddMacro operation
        /// </summary>
        AddMacro,

        /// <summary>
        /// RemoveMacro operation
        /// </summary>
        RemoveMacro,

        /// <summary>
        /// UpdateMacro operation
        /// </summary>
        UpdateMacro,

        /// <summary>
        /// SetProfile operation
        /// </summary>
        SetProfile,

        /// <summary>
        /// RenameProfile operation
        /// </summary>
        RenameProfile,

        /// <summary>
        /// DuplicateProfile operation
        /// </summary>
        DuplicateProfile,

        /// <summary>
        /// DeviceReset operation
        /// </summary>
        Reset
    }
}
