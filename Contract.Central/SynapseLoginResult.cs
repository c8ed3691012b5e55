namespace Contract.Central
{
    /// <summary>
    /// Result carried by the login-complete event and relayed to the UI; 0 is a plain completed
    /// login.
    /// </summary>
    public enum SynapseLoginResult
    {
        /// <summary>The login completed.</summary>
        Success = 0,

        /// <summary>The login UI could not be shown (e.g. no interactive session).</summary>
        LoginUINotAllowed = 1,
    }
}
