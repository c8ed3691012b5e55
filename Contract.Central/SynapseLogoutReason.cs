namespace Contract.Central
{
    /// <summary>
    /// Why the user was logged out, carried by the logout events and relayed to the UI; callers
    /// only pass the value through, so no member is named in code.
    /// </summary>
    public enum SynapseLogoutReason
    {
    }
}
