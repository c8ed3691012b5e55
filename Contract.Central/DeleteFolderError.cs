namespace Contract.Central
{
    /// <summary>
    /// Codes returned (as uint) when deleting a settings folder; 0 means deleted.
    /// </summary>
    public enum DeleteFolderError : uint
    {
        /// <summary>Any failure without a code of its own; the UI client uses 3 for it too.</summary>
        Other = 3,
    }
}
