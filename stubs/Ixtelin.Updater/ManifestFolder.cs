// Part of the stand-in for Ixtelin.Updater (vendor update client; the update server is not
// rebuilt): reads the local folder that plays the update server, under BrisaRiaProperties.UpdatePath:
//   Manifests\*.xml         the modules offered, one manifest each:
//     <Module Name="Firmware" Product="Emily3" Version="1.2.0" Optional="false" Mandatory="true"
//             Visible="true" Size="1048576" Date="2024-05-01">
//       <DisplayName/> <Description/> <LocalizedDescription/> <ReleaseNotes/> <DownloadUrl/>
//       <Device Vid="0x1532" Pid="0x0233" Edition="0"/>   (none: for every device; Edition optional)
//     </Module>
//   Products\<product>.xml  what is installed, as the installer registered it (UpdateUtility):
//     <Product Name="Emily3" Version="3.1.0" ...><Module Name="Synapse" Version="3.1.0"/></Product>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixtelin.ActionService;

namespace Ixtelin.Updater
{
    internal class ModuleManifest
    {
        public string Name;
        public string Product;
        public string Version;
        public bool Optional;
        public bool Mandatory;
        public bool Visible;
        public long Size;
        public DateTime Date;
        public string DisplayName;
        public string Description;
        public string LocalizedDescription;
        public string ReleaseNotes;
        public XElement Element;
        public string DownloadUrl;
        public readonly List<Tuple<uint, uint, byte?>> Devices = new List<Tuple<uint, uint, byte?>>();

        /// <summary>
        /// A module that names no device is for every device; one that names devices is offered
        /// only while one of them (same vendor and product, and edition where given) is registered.
        /// </summary>
        public bool AppliesTo(IEnumerable<IxtelinDevice> registered)
        {
            return Devices.Count == 0 || Devices.Any(d => registered.Any(r =>
                r.Vid == d.Item1 && r.Pid == d.Item2 && (d.Item3 == null || r.Edition == d.Item3)));
        }

        public UpdateModule ToUpdateModule()
        {
            return new UpdateModule
            {
                Name = Name,
                ProductName = Product,
                Manifest = Element,
                DisplayName = string.IsNullOrEmpty(DisplayName) ? Name : DisplayName,
                Description = Description ?? string.Empty,
                LocalizedDescription = LocalizedDescription ?? string.Empty,
                DisplaySize = ManifestFolder.DisplaySize(Size),
                ModuleVersion = Version,
                ReleaseNotes = ReleaseNotes ?? string.Empty,
                IsVisible = Visible,
                Mandatory = Mandatory,
                DownloadUrl = DownloadUrl ?? string.Empty,
            };
        }
    }

    internal static class ManifestFolder
    {
        /// <summary>
        /// The modules offered for product; files that are not module manifests are skipped.
        /// </summary>
        public static List<ModuleManifest> Offered(string root, string product)
        {
            var list = new List<ModuleManifest>();
            var folder = Path.Combine(root, "Manifests");
            if (!Directory.Exists(folder))
                return list;

            foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    var m = Read(XDocument.Load(file).Root);
                    if (m != null && (string.IsNullOrEmpty(m.Product) || m.Product == product))
                        list.Add(m);
                }
                catch (Exception)
                {
                    // an unreadable manifest offers nothing
                }
            }
            return list;
        }

        /// <summary>
        /// Installed module versions of product by module name; empty when nothing is registered.
        /// </summary>
        public static Dictionary<string, string> Installed(string root, string product)
        {
            var installed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var file = Path.Combine(root, "Products", product + ".xml");
            if (!File.Exists(file))
                return installed;

            foreach (var m in XDocument.Load(file).Root.Elements("Module"))
            {
                var name = (string)m.Attribute("Name");
                if (!string.IsNullOrEmpty(name))
                    installed[name] = (string)m.Attribute("Version");
            }
            return installed;
        }

        public static ModuleManifest Read(XElement e)
        {
            if (e == null || e.Name.LocalName != "Module" || string.IsNullOrEmpty((string)e.Attribute("Name")))
                return null;

            var m = new ModuleManifest
            {
                Name = (string)e.Attribute("Name"),
                Product = (string)e.Attribute("Product"),
                Version = (string)e.Attribute("Version") ?? "0.0.0",
                Optional = Flag(e, "Optional", false),
                Mandatory = Flag(e, "Mandatory", false),
                Visible = Flag(e, "Visible", true),
                Size = long.TryParse((string)e.Attribute("Size"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var size) ? size : 0,
                Date = DateTime.TryParse((string)e.Attribute("Date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.MinValue,
                DisplayName = (string)e.Element("DisplayName"),
                Description = (string)e.Element("Description"),
                LocalizedDescription = (string)e.Element("LocalizedDescription"),
                ReleaseNotes = (string)e.Element("ReleaseNotes"),
                Element = e,
                DownloadUrl = (string)e.Element("DownloadUrl"),
            };
            foreach (var d in e.Elements("Device"))
            {
                var edition = (string)d.Attribute("Edition");
                m.Devices.Add(Tuple.Create(Number((string)d.Attribute("Vid")), Number((string)d.Attribute("Pid")),
                    string.IsNullOrEmpty(edition) ? (byte?)null : (byte)Number(edition)));
            }
            return m;
        }

        /// <summary>
        /// True when offered is a later version than installed, or nothing is installed.
        /// </summary>
        public static bool IsNewer(string offered, string installed)
        {
            if (installed == null)
                return true;
            if (System.Version.TryParse(offered, out var a) && System.Version.TryParse(installed, out var b))
                return a > b;
            return !string.Equals(offered, installed, StringComparison.OrdinalIgnoreCase);
        }

        public static string DisplaySize(long bytes)
        {
            if (bytes >= 1024L * 1024 * 1024)
                return (bytes / (1024.0 * 1024 * 1024)).ToString("0.#", CultureInfo.InvariantCulture) + " GB";
            if (bytes >= 1024L * 1024)
                return (bytes / (1024.0 * 1024)).ToString("0.#", CultureInfo.InvariantCulture) + " MB";
            if (bytes >= 1024)
                return (bytes / 1024.0).ToString("0.#", CultureInfo.InvariantCulture) + " KB";
            return bytes.ToString(CultureInfo.InvariantCulture) + " B";
        }

        /// <summary>
        /// USB ids as "0x1532" (hex) or "5426" (decimal).
        /// </summary>
        private static uint Number(string text)
        {
            text = (text ?? string.Empty).Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : uint.Parse(text, CultureInfo.InvariantCulture);
        }

        private static bool Flag(XElement e, string name, bool otherwise)
        {
            return bool.TryParse((string)e.Attribute(name), out var value) ? value : otherwise;
        }
    }
}
