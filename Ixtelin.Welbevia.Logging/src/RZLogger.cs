/*
 * Appends timestamped text lines to a log file located by the log_filepath app setting under the
 * common application data folder, and to a separate UI performance file beside it. The static
 * constructor resolves both paths, creates the folder and rolls an oversized log aside once,
 * before any write. Each write opens, appends and closes its file and swallows failures, so
 * logging never throws to callers. The main-log writers serialize on one lock, and most writers
 * return early when UnitTestDetector reports that the NUnit framework is loaded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Configuration;

namespace Ixtelin.Welbevia.Logging
{
    public static class RzLogger
    {
        /// <summary>
        /// The main-log writers share this lock so lines from different threads in this process do
        /// not interleave; the performance and execution-time writers do not take it.
        /// </summary>
        private static readonly object _syncObject = new object();
        private static string _LogPath = "sample.log";
        private static string _PerformanceLogPath = "sample.log";
        /// <summary>
        /// Rollover threshold in bytes, checked only at type initialization, so a log can grow past
        /// it until the type is initialized again.
        /// </summary>
        private static long _LogPathMaxSize = 5120000;

        static RzLogger()
        {
            // The setting is joined to the common application data folder, and an absolute setting
            // is returned unchanged by Path.Combine. The setting must be present, because this
            // call sits outside the try below.
            _LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConfigurationManager.AppSettings["log_filepath"]);
            var fileName = Path.GetFileName(_LogPath);
            var directoryName = Path.GetDirectoryName(_LogPath);
            _LogPath = Path.Combine(directoryName, fileName);
            _PerformanceLogPath = _LogPath;
            // The performance log goes in the same folder, named UIPerformance.log.
            _PerformanceLogPath = _PerformanceLogPath.Replace(fileName,"UIPerformance.log");

            try
            {
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
     
                try
                {

                    //check if we reach max # of logs
                    if (File.Exists(Path.ChangeExtension(_LogPath, ".100" + ".log")))
                    {
                        for (int x = 0; x < 25; x++)
                        {
                            var filename = Path.ChangeExtension(_LogPath, "."+x.ToString() + ".log");
                            if (!File.Exists(filename))
                            {
                                File.Delete(filename);
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("Failed to cleanup logs. ");
                }
              
                // The log is moved aside only when it exceeds the limit, so the next write starts
                // a fresh file at the original path.
                if (File.Exists(_LogPath) && new FileInfo(_LogPath).Length > _LogPathMaxSize )
                {
                    for (int x = 0; x < 50; x++)
                    {
                        // ChangeExtension swaps the extension, so app.log becomes app.0.log,
                        // app.1.log and so on. The first free number up to 49 is taken, and if all
                        // 50 exist the log stays in place and keeps growing.
                        var filename = Path.ChangeExtension(_LogPath, "." + x.ToString() + ".log");
                        if (!File.Exists(filename))
                        {
                            File.Move(_LogPath, filename);
                            break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Setup failures are only reported to the console, and writes still target the
                // computed path.
                Console.WriteLine("Error verifying log file: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes even when NUnit is loaded, and the severity and source overloads inherit this
        /// because they call it.
        /// </summary>
        public static void WriteLine(string logMessage) 
        {
            lock (_syncObject) 
            {
                // The timestamp puts a colon before the milliseconds, as in 09:05:03:042.
                string logStatement = $"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff")}] {logMessage}";

                try
                {
                    // Append mode creates the file if needed, and disposing after each line
                    // flushes it. A failed open, such as a locked file, silently drops the line.
                    using (StreamWriter file = new StreamWriter(_LogPath, true, System.Text.Encoding.UTF8, 16384))
                    {
                        file.WriteLine(logStatement);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A line about a call to the service, tagged with its severity, e.g. "[...] [Warning] msg".
        /// </summary>
        public static void WriteLine(string logMessage, Ixtelin.Welbevia.BackEnd.BackEndLogger.Severity severity)
        {
            WriteLine("[" + severity + "] " + logMessage);
        }

        /// <summary>
        /// A line from a named source (e.g. "Class.Method"), written as "source: message".
        /// </summary>
        public static void WriteLine(string source, string logMessage)
        {
            WriteLine(source + ": " + logMessage);
        }

        /// <summary>
        /// Stamps the given time rather than the current one and is skipped under NUnit.
        /// </summary>
        public static void WriteLine(DateTime time, string logMessage)
        {
            if (UnitTestDetector.IsRunningFromNUnit) return;

            lock (_syncObject)
            {
                string logStatement = $"[{time.ToString("yyyy-MM-dd HH:mm:ss:fff")}] {logMessage}";
                try
                {
                    using (StreamWriter file = new StreamWriter(_LogPath, true, System.Text.Encoding.UTF8, 16384))
                    {
                        file.WriteLine(logStatement);
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        public static void WriteLogs(string logMessage) 
        {
            if (UnitTestDetector.IsRunningFromNUnit) return;

            lock (_syncObject)
            {
                // The message sits between a timestamped banner and a closing rule, so each entry
                // spans at least three lines.
                string logStatement = "===============================[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "]=============================== " + Environment.NewLine +
                                            logMessage + Environment.NewLine +  
                                            "=======================================================================================";

                try
                {
                    using (StreamWriter file = new StreamWriter(_LogPath, true, System.Text.Encoding.UTF8, 16384))
                    {
                        file.WriteLine(logStatement);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static void FunctionExecutionTimeLog(string FunName)
        {
            if (UnitTestDetector.IsRunningFromNUnit) return;           
            try
            {             
                // This relative path resolves against the current working directory, not the log
                // folder.
                var filePath = "FunctionExecutionTimeLog.txt";
               
                // Entries are written only if the file already exists, so creating it enables this
                // log; nothing here creates it.
                if (File.Exists(filePath))
                {
                    string logStatement = string.Format("[{0}] {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                            FunName);
                    // The line break comes before each entry, and this writer takes no lock.
                    File.AppendAllText(filePath, Environment.NewLine + logStatement);
                }
               
            }
            catch (Exception)
            {
            }
        }

        public static void UIPerformanceTimeLog(string FunName)
        {
            if (UnitTestDetector.IsRunningFromNUnit) return;
            try
            {
                string logStatement = string.Format("[{0}] {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                 FunName);
                // AppendAllText creates the file if it is missing, unlike the execution-time log.
                File.AppendAllText(_PerformanceLogPath, Environment.NewLine + logStatement);
            }
            catch (Exception)
            {
            }
        }
    }
    static class UnitTestDetector
    {
        static bool _runningFromNUnit;

        /// <summary>
        /// Only assemblies already loaded when this class is first touched are checked, and the
        /// cached result never changes afterwards.
        /// </summary>
        static UnitTestDetector()
        {
            foreach (Assembly assem in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Matches the start of the assembly's full name, ignoring case.
                if (assem.FullName.ToLowerInvariant().StartsWith("nunit.framework"))
                {
                    _runningFromNUnit = true;
                    break;
                }
            }
        }

        public static bool IsRunningFromNUnit
        {
            get { return _runningFromNUnit; }
        }
    }
}
