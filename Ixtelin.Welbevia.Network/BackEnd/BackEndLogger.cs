namespace Ixtelin.Welbevia.BackEnd
{
    /// <summary>
    /// Severities of the client's log lines about calls to the service
    /// (RzLogger.WriteLine(message, BackEnd.BackEndLogger.Severity.Warning)).
    /// </summary>
    public static class BackEndLogger
    {
        public enum Severity
        {
            Debug,
            Info,
            Warning,
            Error,
        }
    }
}
