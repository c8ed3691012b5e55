using System;
using System.Diagnostics;

namespace Common.Host
{
    /// <summary>
    /// Starts programs for the current user. On Windows the service would take the console
    /// session's token and start the program in that session; this host has no session API, so
    /// the program runs as the user this process runs as, which is the signed-in user whenever
    /// the host runs interactively.
    /// </summary>
    public class ProcessExtensions : IProcessExtensions
    {
        private const string NoUser = "SYSTEM";
        // Both separators, since the callers pass Windows paths also where '/' is the separator.
        private static readonly char[] Separators = { '\\', '/' };

        public bool StartProcessAsCurrentUser(string appPath, string cmdLine = null, string workDir = null, bool visible = true)
        {
            if (string.IsNullOrWhiteSpace(appPath))
            {
                Trace.TraceError("StartProcessAsCurrentUser: no program given.");
                return false;
            }

            var startInfo = new ProcessStartInfo(appPath, Arguments(appPath, cmdLine))
            {
                UseShellExecute = false,
                CreateNoWindow = !visible,
                WindowStyle = visible ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden
            };

            if (!string.IsNullOrEmpty(workDir))
            {
                startInfo.WorkingDirectory = workDir;
            }

            try
            {
                using (var process = Process.Start(startInfo))
                {
                    if (process == null)
                    {
                        Trace.TraceError($"StartProcessAsCurrentUser: {appPath} did not start.");
                        return false;
                    }

                    Trace.TraceInformation($"StartProcessAsCurrentUser: started {appPath} ({process.Id}) as {LoggedInUser()}.");
                    return true;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError($"StartProcessAsCurrentUser: {appPath} failed: {e.Message}");
                return false;
            }
        }

        public string LoggedInUser()
        {
            var user = Environment.UserName;
            return string.IsNullOrEmpty(user) ? NoUser : user;
        }

        /// <summary>
        /// The command line given to the Windows call starts with the program's own name when the
        /// caller follows that convention (the UI is started with "Name.exe /StartMinimized");
        /// that word is dropped here, since ProcessStartInfo adds the program itself.
        /// </summary>
        private static string Arguments(string appPath, string cmdLine)
        {
            if (string.IsNullOrWhiteSpace(cmdLine))
            {
                return string.Empty;
            }

            var line = cmdLine.TrimStart();
            string first;
            int end;

            if (line.StartsWith("\""))
            {
                end = line.IndexOf('"', 1);
                if (end < 0)
                {
                    return cmdLine;
                }
                first = line.Substring(1, end - 1);
                end++;
            }
            else
            {
                end = line.IndexOf(' ');
                if (end < 0)
                {
                    end = line.Length;
                }
                first = line.Substring(0, end);
            }

            var sameProgram = string.Equals(first, appPath, StringComparison.OrdinalIgnoreCase) ||
                              string.Equals(first, appPath.Substring(appPath.LastIndexOfAny(Separators) + 1), StringComparison.OrdinalIgnoreCase);

            return sameProgram ? line.Substring(end).TrimStart() : cmdLine;
        }
    }
}
