// Stand-in for Ixtelin.IxtelinInstallerUtility.IxtelinInstallerUtility (vendor helper around the
// Ixtelin installer, "LWI", not in the repo). The installer itself is not rebuilt, so there is none
// to extract or to locate; what remains is reading the installed modules' manifests, one XML file
// each, in the module manifest form the Ixtelin.Updater stand-in reads too:
//   <Module Name="Synapse" Product="Emily3" Version="3.1.0" Primary="true">
//     <DisplayName>Ixtelin Synapse 3</DisplayName> <Description>...</Description>
//   </Module>
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ixtelin.ServiceClientBase;
using log4net;
using UpdateUtility;

namespace Ixtelin.IxtelinInstallerUtility
{
    public static class IxtelinInstallerUtility
    {
        /// <summary>
        /// Would unpack the Ixtelin installer next to the updater; here it only makes sure the
        /// updater's folder is there.
        /// </summary>
        public static void ExtractIxtelinInstaller(ILog logger)
        {
            var folder = BrisaRiaProperties.UpdatePath;
            Directory.CreateDirectory(folder);
            logger?.Info("No Ixtelin installer to extract; updater folder: " + folder);
        }

        /// <summary>
        /// Reads each manifest file into a software module of the product. Files that cannot be
        /// read, are not module manifests or name another product are logged and left out.
        /// </summary>
        public static List<ISoftwareModule> ConvertInstalledModules(ILog logger, string productGuid, List<string> manifestFiles)
        {
            var modules = new List<ISoftwareModule>();
            foreach (var file in manifestFiles ?? new List<string>())
            {
                try
                {
                    var root = XDocument.Load(file).Root;
                    var name = (string)root?.Attribute("Name");
                    var product = (string)root?.Attribute("Product");
                    if (root?.Name.LocalName != "Module" || string.IsNullOrEmpty(name))
                    {
                        logger?.Error("Not a module manifest: " + file);
                        continue;
                    }
                    if (!string.IsNullOrEmpty(product) && product != productGuid)
                    {
                        logger?.Error(string.Format("Manifest {0} is for product {1}, not {2}.", file, product, productGuid));
                        continue;
                    }

                    bool.TryParse((string)root.Attribute("Primary"), out var primary);
                    modules.Add(new SoftwareModule(new ModuleResponse
                    {
                        Name = name,
                        Version = (string)root.Attribute("Version") ?? string.Empty,
                        DisplayName = (string)root.Element("DisplayName") ?? name,
                        Description = (string)root.Element("Description") ?? string.Empty,
                        IsPrimary = primary,
                    }));
                }
                catch (Exception e)
                {
                    logger?.Error(string.Format("Cannot read manifest {0}: {1}", file, e.Message));
                }
            }
            return modules;
        }

        /// <summary>
        /// Would record where the installer was unpacked; with no installer there is nothing to
        /// record.
        /// </summary>
        public static void SetInstallLocation(ILog logger)
        {
            logger?.Info("No Ixtelin installer location to set.");
        }

        private class SoftwareModule : ISoftwareModule
        {
            private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(ModulesResponse));
            private readonly ModuleResponse _module;

            public SoftwareModule(ModuleResponse module)
            {
                _module = module;
            }

            public bool IsPrimaryModule => _module.IsPrimary;

            public string Version => _module.Version;

            public string ToModuleResponseString()
            {
                using (var writer = new StringWriter())
                {
                    _serializer.Serialize(writer, new ModulesResponse { Modules = new List<ModuleResponse> { _module } });
                    return writer.ToString();
                }
            }
        }
    }
}
