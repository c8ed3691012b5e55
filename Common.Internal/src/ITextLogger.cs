/*
 * Logging contract with six levels from Trace to Fatal. Each level has a plain message overload
 * and a format-plus-arguments overload, which leaves the formatting to the implementation.
 */
namespace Common.Internal
{
    public interface ITextLogger
    {
        void Trace(string message);
        void Trace(string format, params object[] args);
        void Debug(string message);
        void Debug(string format, params object[] args);
        void Info(string message);
        void Info(string format, params object[] args);
        void Warn(string message);
        void Warn(string format, params object[] args);
        void Error(string message);
        void Error(string format, params object[] args);
        void Fatal(string message);
        void Fatal(string format, params object[] args);
    }
}
