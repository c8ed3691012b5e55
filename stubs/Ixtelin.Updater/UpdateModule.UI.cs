// Part of the stand-in for Ixtelin.Updater.UpdateModule (vendor update client, not in the repo):
// what the UI's module list reads (210 Module). The texts come from the module's manifest
// (ManifestFolder.cs), where these optional elements may be given:
//   <DisplayName lang="fr"/> <Description lang="fr"/> <AdditionalDescription [lang]/>
//   <PreCondition [lang]/> <MarketingUrl/> <Icon Theme="Dark|Light">path</Icon>
// An element without lang is the English one; a relative icon path is taken from the update folder.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixtelin.ServiceClientBase;

namespace Ixtelin.Updater
{
    public partial class UpdateModule
    {
        public string Name { get; set; }

        public string ProductName { get; set; }

        internal XElement Manifest { get; set; }

        public string MarketingUrl => Text("MarketingUrl", null);

        /// <summary>Downloaded (in the download cache), Installed, or as far as a download got.</summary>
        public UpdateStatus Status => UpdateClient.GetStatus(ProductName, Name);

        public string GetLocalizedDisplayName(string languageCode)
        {
            var text = Text("DisplayName", languageCode);
            return string.IsNullOrEmpty(text) ? (string.IsNullOrEmpty(DisplayName) ? Name : DisplayName) : text;
        }

        public string GetDescription(string languageCode)
        {
            var text = Text("Description", languageCode);
            if (!string.IsNullOrEmpty(text))
                return text;
            return !IsEnglish(languageCode) && !string.IsNullOrEmpty(LocalizedDescription) ? LocalizedDescription : Description;
        }

        public string GetAdditionalDescription(string languageCode)
        {
            return Text("AdditionalDescription", languageCode) ?? string.Empty;
        }

        public string GetPreCondition(string languageCode)
        {
            return Text("PreCondition", languageCode) ?? string.Empty;
        }

        /// <summary>The module's icon for the theme ("Dark", "Light") as given in the manifest.</summary>
        public string GetIconSource(string theme)
        {
            var icon = Icon(theme);
            if (string.IsNullOrEmpty(icon))
                return string.Empty;
            return Path.IsPathRooted(icon) || Uri.IsWellFormedUriString(icon, UriKind.Absolute)
                ? icon
                : Path.Combine(BrisaRiaProperties.UpdatePath, icon);
        }

        /// <summary>Where a downloaded copy of that icon is kept (it may not exist yet).</summary>
        public string GetIconCache(string theme)
        {
            var icon = Icon(theme);
            if (string.IsNullOrEmpty(icon))
                return string.Empty;
            string file = Path.GetFileName(icon.Replace('\\', '/').Split('/').Last());
            return Path.Combine(UpdateClient.DownloadFolder(ProductName, Name), "Icons", file);
        }

        private string Icon(string theme)
        {
            var icons = Manifest?.Elements("Icon").ToList();
            if (icons == null || icons.Count == 0)
                return null;
            var match = icons.FirstOrDefault(i => string.Equals((string)i.Attribute("Theme"), theme, StringComparison.OrdinalIgnoreCase))
                ?? icons.FirstOrDefault(i => i.Attribute("Theme") == null)
                ?? icons[0];
            return match.Value.Trim();
        }

        private string Text(string element, string languageCode)
        {
            if (Manifest == null)
                return null;
            var all = Manifest.Elements(element).ToList();
            XElement hit = null;
            if (!IsEnglish(languageCode))
            {
                hit = all.FirstOrDefault(e => string.Equals((string)e.Attribute("lang"), languageCode, StringComparison.OrdinalIgnoreCase))
                    ?? all.FirstOrDefault(e => ((string)e.Attribute("lang") ?? string.Empty).StartsWith(languageCode.Split('-', '_')[0], StringComparison.OrdinalIgnoreCase));
            }
            hit = hit ?? all.FirstOrDefault(e => e.Attribute("lang") == null);
            return hit?.Value;
        }

        private static bool IsEnglish(string languageCode)
        {
            return string.IsNullOrEmpty(languageCode) || languageCode.StartsWith("en", StringComparison.OrdinalIgnoreCase);
        }
    }
}
