namespace Common.Host
{
    /// <summary>
    /// Starts programs for the signed-in user, not for the service's own account.
    /// </summary>
    public interface IProcessExtensions
    {
        /// <summary>
        /// Starts appPath. cmdLine is the whole command line: when its first word names the
        /// program itself it is the program's own name, not an argument. workDir null keeps the
        /// current folder; visible false starts it with no window. Returns false when the
        /// program could not be started.
        /// </summary>
        bool StartProcessAsCurrentUser(string appPath, string cmdLine = null, string workDir = null, bool visible = true);

        /// <summary>
        /// Name of the user signed in at the console; "SYSTEM" when no one is.
        /// </summary>
        string LoggedInUser();
    }
}
