namespace Common.OnBoardMemLib
{
    using Contract.OnBoardMemLib;

    /// <summary>
    /// Interface to be used with DataManager.
    /// </summary>
    public interface IDataOnBoardMemResolver : IOnBoardMemResolver
    {
        /// <summary>
        /// Gets or sets the id from operation.
        /// </summary>
        int Id { get; set; }
    }
}
