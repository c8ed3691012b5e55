using Ixtelin.Welbevia.BackEnd;
using Ixtelin.Welbevia.Logging;

namespace Welbevia.Macros.Common.Log
{
    /// <summary>
    /// The macro module's log: its lines go to the UI's log file (RzLogger, at app.config
    /// "log_filepath"), marked with their level and "[Macros]", e.g. "[Warning] [Macros] ...".
    /// </summary>
    public class MacrosLog
    {
        private const string Source = "[Macros] ";

        public void Trace(string message)
        {
            RzLogger.WriteLine(Source + message, BackEndLogger.Severity.Debug);
        }

        public void Warn(string message)
        {
            RzLogger.WriteLine(Source + message, BackEndLogger.Severity.Warning);
        }
    }
}
