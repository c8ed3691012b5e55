/*
 * Adapts NLog to the ITextLogger interface with a plain-message and a format overload for each
 * level from Trace to Fatal. Each format overload formats only when arguments are given and hands
 * the result to the plain overload. The plain overload checks that level on the NLog logger and
 * then passes the message to Write.
 */
using NLog;
using System;

namespace Logger.NLogWrapper
{
    public class NLogWrapper : Common.Internal.ITextLogger
    {
        private NLog.Logger _logger;

        public NLogWrapper() 
        {
            // GetCurrentClassLogger names the logger after this class, so NLog rules match this
            // wrapper's name for every message.
            _logger = LogManager.GetCurrentClassLogger();
        }

        public void Trace(string message)
        {
            if (_logger.IsTraceEnabled)
                Write(LogLevel.Trace, message);
        }

        public void Trace(string format, params object[] args)
        {
            // With no arguments the text is passed through as is, so literal braces such as "{x}"
            // do not cause a FormatException. With arguments, formatting runs before the level
            // check, even when that level is disabled.
            if (args.Length > 0)
                Trace(string.Format(format, args));
            else
                Trace(format);
        }

        public void Debug(string message)
        {
            if (_logger.IsDebugEnabled)
                Write(LogLevel.Debug, message);
        }

        public void Debug(string format, params object[] args)
        {
            if (args.Length > 0)
                Debug(string.Format(format, args));
            else
                Debug(format);
        }

        public void Info(string message)
        {
            if (_logger.IsInfoEnabled)
                Write(LogLevel.Info, message);
        }

        public void Info(string format, params object[] args)
        {
            if (args.Length > 0)
                Info(String.Format(format, args));
            else
                Info(format);
        }

        public void Warn(string message)
        {
            if (_logger.IsWarnEnabled)
                Write(LogLevel.Warn, message);
        }

        public void Warn(string format, params object[] args)
        {
            if (args.Length > 0)
                Warn(String.Format(format, args));
            else
                Warn(format);
        }

        public void Error(string message)
        {
            if (_logger.IsErrorEnabled)
                Write(LogLevel.Error, message);
        }

        public void Error(string format, params object[] args)
        {
            if (args.Length > 0)
                Error(String.Format(format, args));
            else
                Error(format);
        }

        public void Fatal(string message)
        {
            if (_logger.IsFatalEnabled)
                Write(LogLevel.Fatal, message);
        }

        public void Fatal(string format, params object[] args)
        {
            if (args.Length > 0)
                Fatal(String.Format(format, args));
            else
                Fatal(format);
        }

        private void Write(LogLevel level, string message)
        {
            // Passing typeof(NLogWrapper) as the wrapper type lets NLog skip this class's frames,
            // so callsite layouts show the code that called this wrapper.
            _logger.Log(typeof(NLogWrapper), new LogEventInfo(level, _logger.Name, message));
        }
    }
}
