/*
 * Loads dependency DLLs from a folder tree above the install directory and opens the installer
 * window from command-line arguments. The constructor registers the assembly resolver before any
 * window code runs. On startup, the second argument is split on '/', and its second segment
 * becomes the comma-separated module list. The third argument is used as the culture name and the
 * fourth as the dark-theme flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Ixtelin.Welbevia.Logging;
using System.Reflection;
using Ixtelin.Updater;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Installer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Holds the raw startup arguments at first, then the '/' segments of the second argument.
        /// </summary>
        public string[] parameters;
        public App()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Overriding the assembly Resolve event handler
        /// This will allow the application to search for the dependencies inside the root directory
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                string assemblyName = args.Name.Split(',')[0];

                string currentPath = AppDomain.CurrentDomain.BaseDirectory;
                // Satellite resource lookups get null so the runtime falls back to the neutral
                // resources.
                if (assemblyName.Contains(@".resources"))
                {
                    return null;
                }

                // Searches every subfolder two levels above the base directory and loads the first
                // DLL whose name matches exactly, case-sensitively.
                foreach (FileInfo file in new DirectoryInfo(currentPath + @"\..\..\").GetFiles(@"*.dll", SearchOption.AllDirectories))
                {
                    if (file.Name.Replace(".dll", "").Equals(assemblyName))
                    {
                        return Assembly.LoadFile(file.FullName);
                    }
                }
            }
            catch (Exception e)
            {
            }

          

            // Reached when nothing matched or the search threw, which leaves the load as failed.
            return null;
        }

        void App_Startup(object sender, StartupEventArgs e)
        {
            parameters = e.Args;

            // This only logs, and execution continues to the join and count check below.
            if (parameters == null || parameters.Count() == 0) {
                RzLogger.WriteLine("Module Installer, No parameters found");
            }

            RzLogger.WriteLine("Module Installer, parameters :" + String.Join(",", parameters));
            // With fewer than two arguments no installer window is created here.
            if (parameters.Count() > 1)
            { 
                // The culture and theme are still read from e.Args below, not from these segments.
                parameters = parameters[1].Split('/');

                try
                {
                    /*
                     * param[0] = PID
                     * param[1] = modules that are comma seperated
                     * 
                     */

                    InstallerWindow window = new InstallerWindow(parameters[1].Split(','), e.Args[2], Convert.ToBoolean(e.Args[3]));
                    // The above for Module Installer
                    window.Show();
                }
                catch (Exception ex)
                {
                    // A missing segment or argument, or a fourth argument that is not "true" or
                    // "false", ends up here and no window is shown.
                    RzLogger.WriteLine("InstallerModule, App_Startup:" + ex);
                }
            }
            }

        public void show()
        {
        }

       
    }
}
