/*
 * Registers installed modules from manifest files, driven from the command line. Main sets up file
 * logging, reads the manifest directory from "-d", resolves it against the executable's folder,
 * and passes it to SetupLwi. SetupLwi turns the XML manifests into a module list, and SetupNatasha
 * registers the product and each module through an update utility. The static logger is shared by
 * every method, so SetupLogger has to run before anything else logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UpdateUtility;
using UpdateUtility.AccountManager;
using Ixtelin.IxtelinInstallerUtility;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Path = System.IO.Path;
using System.Xml;

namespace Common.ManifestRegistration
{
    public class ManifestRegistration
    {
        /// <summary>
        /// Assigned only in SetupLogger, which leaves it null if no log4net repository can be
        /// obtained.
        /// </summary>
        private static ILog logger;

        // Supports arguments in the form:
        // -d <module directory>
        public static void Main(string[] args)
        {
            // First: setup the logger
            SetupLogger();

            // With no arguments, the method logs usage and exits before any path or manifest work.
            if (!args.Any())
            {
                logger.Error("No arguments passed.");
                logger.Error("Usage: -d <ManifestDir>");
                return;
            }

            // Check argument values
            var manifestDir = false;
            var manifestDirectory = "";

            // "-d" only sets a flag, and the next argument becomes the directory. For args {"-d",
            // "Manifests"} the result is "Manifests". A repeated "-d" lets the last value win, and
            // a trailing "-d" with nothing after it leaves the value empty.
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == "-d")
                {
                    manifestDir = true;
                }
                else if (manifestDir)
                {
                    manifestDirectory = args[i];
                    manifestDir = false;
                }
            }

            if (string.IsNullOrEmpty(manifestDirectory))
            {
                logger.Error("<ManifestDir> is empty.");
                logger.Error("Usage: -d <ManifestDir>");
                return;
            }

            // Create the complete path to the manifest files
            string executableLocation = Assembly.GetEntryAssembly().Location;
            // The manifest directory is taken relative to the executable's own folder. With the
            // executable at C:\Tools\MelviRex.exe and "-d Manifests", the location is
            // C:\Tools\Manifests.
            int lastPathSepIndex = executableLocation.LastIndexOf(Path.DirectorySeparatorChar);
            var manifestLocation = executableLocation.Substring(0, lastPathSepIndex) + Path.DirectorySeparatorChar + manifestDirectory;

            // Verify the manifest directory exists
            if (Directory.Exists(manifestLocation))
            {
                // Read the Manifests and build register with LWI
                var manifestData = SetupLwi(manifestLocation);

                // Create or open registry with Natasha
                SetupNatasha(manifestData);
            }
            else
            {
                logger.Error("<ManifestDir> doesn't exist: " + manifestLocation);
            }
        }

        private static void SetupLogger()
        {
            string executableName = Assembly.GetExecutingAssembly().GetName().Name;
            string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            Hierarchy hierarchy;
            // If creating the repository throws, the code falls back to a lookup by name, and to
            // null if that also throws.
            try
            {
                hierarchy = (Hierarchy)LogManager.CreateRepository("MelviRex");
            }
            catch (Exception)
            {
                try
                {
                    hierarchy = (Hierarchy)LogManager.GetRepository("ManifestRegistMelviRexration");
                }
                catch (Exception)
                {
                    hierarchy = null;
                }
            }

            // Without a repository no appender is attached, and logger stays null.
            if (hierarchy == null)
            {
                logger = null;
                return;
            }

            // Build our pattern layout:
            PatternLayout layout = new PatternLayout();
            // Each line holds the date, thread, level padded to five characters, logger name,
            // nested context, message and newline.
            layout.ConversionPattern = "%d [%t] %-5p %c [%x] - %m%n";
            layout.ActivateOptions();

            // Build our rolling file appender:
            RollingFileAppender fileAppender = new RollingFileAppender();
            // The log file goes under the common application data folder and is named after the
            // executing assembly.
            fileAppender.File = Path.Combine(applicationData, "Ixtelin", "MelviRex", "Logs", string.Format("{0}.log", executableName));
            fileAppender.AppendToFile = true;
            // The file rolls over by size at 5MB, and up to ten numbered backups are kept.
            // StaticLogFileName keeps the active file under the same name.
            fileAppender.MaxSizeRollBackups = 10;
            fileAppender.MaximumFileSize = "5MB";
            fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
            fileAppender.StaticLogFileName = true;
            // MinimalLock holds the file open only while writing, so other processes can open it
            // between writes.
            fileAppender.LockingModel = new FileAppender.MinimalLock();
            fileAppender.Layout = layout;
            fileAppender.ActivateOptions();

            // Setup the logger:
            hierarchy.Root.AddAppender(fileAppender);
            hierarchy.Root.Level = Level.Debug;
            // Marking the hierarchy configured makes the root appender and Debug level take effect
            // for loggers from this repository.
            hierarchy.Configured = true;

            logger = LogManager.GetLogger("MelviRex", "MelviRex");
        }

        /// <summary>
        /// Extracts the installer utility before reading any manifest. Only *.xml files directly in
        /// the directory are collected. With none, it returns null, which SetupNatasha treats as
        /// having no manifests.
        /// </summary>
        private static List<ISoftwareModule> SetupLwi(string sManifestPath)
        {
            IxtelinInstallerUtility.ExtractIxtelinInstaller(logger);
            var manifestFiles = new List<string>(Directory.GetFiles(sManifestPath, "*.xml"));

            if (manifestFiles.Count == 0)
            {
                logger.Error("No manifest files in directory: " + sManifestPath);
                return null;
            }

            // The converted modules are keyed to the same fixed product id that SetupNatasha
            // registers under.
            var listOfModules = IxtelinInstallerUtility.ConvertInstalledModules(logger, "Emily3", manifestFiles);
            IxtelinInstallerUtility.SetInstallLocation(logger);
            return listOfModules;
        }

        private static void SetupNatasha(List<ISoftwareModule> softwareModules)
        {
            // Check moduleFiles
            if (softwareModules == null || softwareModules.Count == 0)
            {
                logger.Error("No manifest files");
                return;
            }

            // Create the handlers
            IUpdateUtil iUpdateUtil = new UpdateUtil(new RequestHandler(), new AccountManagerClient());
            // A single serializer is created once and reused to read the response string of every
            // module.
            var serializer = new XmlSerializer(typeof(ModulesResponse));

            // Get the primary module and verify it isn't null
            var primaryModule = softwareModules.FirstOrDefault(s => s.IsPrimaryModule);
            if (primaryModule == null)
            {
                logger.Error("Primary module not set");
                return;
            }

            // Register this product with Natasha
            var sProductGuid = "Emily3";
            // The primary module's version string is parsed by System.Version, which throws if the
            // string is malformed.
            var vVersion = new Version(primaryModule.Version);
            var sInstallPath = @"C:\Program Files (x86)\Ixtelin\Welbevia\WPFUI\Framework\Ixtelin Synapse 3 Host\Synapse.ico";
            var sLaunchPath = @"C:\Program Files (x86)\Ixtelin\Welbevia\WPFUI\Framework\Ixtelin Synapse 3 Host\Ixtelin Synapse 3.exe";
            var sLaunchProgram = "";

            // The product is registered and its launch details set before any module is added
            // under the same product id.
            iUpdateUtil.RegisterProduct(sProductGuid, vVersion, sInstallPath);
            iUpdateUtil.SetLaunchDetails(sProductGuid, sLaunchPath, sLaunchProgram);

            // Register our different sub-modules
            foreach (var softwareModule in softwareModules)
            {
                try
                {
                    // Each module's response string is read as XML into a ModulesResponse, whose
                    // inner modules are then registered one by one.
                    using (TextReader reader = new StringReader(softwareModule.ToModuleResponseString()))
                    {
                        using (XmlReader xmlReader = XmlReader.Create(reader))
                        {
                            var moduleResponse = (ModulesResponse)serializer.Deserialize(xmlReader);

                            // Guards against an empty deserialization result or a response that
                            // has no Modules list.
                            if (moduleResponse?.Modules != null)
                            {
                                foreach (var module in moduleResponse.Modules)
                                {
                                    // If this call throws, the later inner modules of the same
                                    // response are not attempted, and the loop moves on to the
                                    // next module.
                                    iUpdateUtil.RegisterModule(sProductGuid, module.Name, module.Version, module);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // skip modules that cannot be read or registered
                }
            }
        }
    }
}
