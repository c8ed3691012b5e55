// Stand-in for Microsoft.WindowsAPICodePack.ApplicationServices.PowerManager (Windows API Code Pack,
// not served by any registry). The real class reads the monitor power state that Windows reports
// (GUID_MONITOR_POWER_ON). Here the state is the X display's: DPMS as `xset q` reports it
// ("Monitor is On/Off/Standby/Suspend"). With no display or no xset, DPMS is not in use and the
// monitor counts as on, as Windows does for a session without monitor power management.
using System;
using System.Diagnostics;

namespace Microsoft.WindowsAPICodePack.ApplicationServices
{
    public static class PowerManager
    {
        /// <summary>
        /// True while the display is powered on.
        /// </summary>
        public static bool IsMonitorOn
        {
            get
            {
                string state = ReadDpmsState();
                return state == null || ParseMonitorOn(state);
            }
        }

        /// <summary>
        /// Reads the "Monitor is ..." line of `xset q`; null when there is no display or no xset.
        /// </summary>
        private static string ReadDpmsState()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                return null;
            }
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("xset", "q")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit(2000);
                    foreach (string line in output.Split('\n'))
                    {
                        if (line.Trim().StartsWith("Monitor is", StringComparison.OrdinalIgnoreCase))
                        {
                            return line.Trim();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // xset is not installed.
            }
            return null;
        }

        private static bool ParseMonitorOn(string line)
        {
            return line.EndsWith(" On", StringComparison.OrdinalIgnoreCase);
        }
    }
}
