namespace Common.OnBoardMemLib
{
    /// <summary>
    /// OnboardMemOperation results.
    /// </summary>
    public static class OperationResults
    {
        /// <summary>
        /// Successful
        /// </summary>
        public const int Success = 0;

        /// <summary>
        /// General error occurred.
        /// </summary>
        public const int GeneralError = (1 << 0);

        /// <summary>
        /// Hardware error occurred.
        /// </summary>
        public const int HardwareError = (1 << 1);

        /// <summary>
        /// Invalid mapping
        /// </summary>
        public const int InvalidMapping = (1 << 2);

        /// <summary>
        /// Not enough remaining space for operation.
        /// </summary>
        public const int NotEnoughSpace = (1 << 3);
    }
}
