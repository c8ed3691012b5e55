// Part of the stand-in for Ixtelin.Updater.UpdateClient (vendor update client; its update server is
// not rebuilt): the optional modules the UI downloads, installs and uninstalls (210 UpdateClientUI,
// 201 installer). The local update folder (BrisaRiaProperties.UpdatePath) plays the server:
//   download  copies the module's DownloadUrl (a local path or file: URI) to
//             Downloads\<product>\<module>\ in 64 KB steps, raising ModuleDownloadProgress, then
//             ModuleDownloadComplete; Pause keeps the part copied (a later download goes on from
//             there), Cancel drops it. A module without a DownloadUrl has nothing to fetch.
//   install   registers the module and its version in Products\<product>.xml (what GetUpdates and
//             GetInstalledOptionalModules read), after its download if it has one;
//   uninstall removes it from there and drops its download.
// The events are raised on a worker thread, as the vendor client raises them from its service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixtelin.ServiceClientBase;

namespace Ixtelin.Updater
{
    public partial class UpdateClient
    {
        private const int _chunk = 64 * 1024;
        private static readonly object _statusLock = new object();
        private static readonly Dictionary<string, UpdateStatus> _running = new Dictionary<string, UpdateStatus>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, CancellationTokenSource> _downloads = new Dictionary<string, CancellationTokenSource>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> _keepPart = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<DownloadProgressEventArgs> ModuleDownloadProgress;
        public event EventHandler<DownloadCompleteEventArgs> ModuleDownloadComplete;
        public event EventHandler<ModuleInstallStartEventArgs> ModuleInstallStart;
        public event EventHandler<ModuleInstallCompleteEventArgs> ModuleInstallComplete;
        public event EventHandler<ModuleUninstallStartEventArgs> ModuleUninstallStart;

        /// <summary>
        /// Raised when the connection to the update service is lost. The local folder that plays
        /// the service here cannot be lost, so it is not raised.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>The optional modules offered for the product that are not installed or are newer.</summary>
        public List<UpdateModule> GetAvailableOptionalModules(string productName)
        {
            var installed = ManifestFolder.Installed(BrisaRiaProperties.UpdatePath, productName);
            return GetOptionalModules(productName)
                .Where(m => ManifestFolder.IsNewer(m.ModuleVersion, installed.TryGetValue(m.Name ?? string.Empty, out var v) ? v : null))
                .Select(m => WithProduct(m, productName))
                .ToList();
        }

        /// <summary>The installed modules of the product that are offered as optional.</summary>
        public List<InstalledModule> GetInstalledOptionalModules(string productName)
        {
            var root = BrisaRiaProperties.UpdatePath;
            var optional = ManifestFolder.Offered(root, productName).Where(m => m.Optional)
                .GroupBy(m => m.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            return ManifestFolder.Installed(root, productName)
                .Where(i => optional.ContainsKey(i.Key))
                .Select(i => new InstalledModule
                {
                    Name = i.Key,
                    DisplayName = string.IsNullOrEmpty(optional[i.Key].DisplayName) ? i.Key : optional[i.Key].DisplayName,
                    Version = i.Value,
                })
                .ToList();
        }

        public void DownloadModule(string productName, string moduleName)
        {
            var module = Find(productName, moduleName);
            var key = Key(productName, moduleName);
            CancellationTokenSource cts;
            lock (_lock)
            {
                ThrowIfDisposed();
                if (_downloads.ContainsKey(key))
                    return;
                cts = new CancellationTokenSource();
                _downloads[key] = cts;
                _keepPart[key] = false;
            }
            SetRunning(key, UpdateStatus.Downloading);
            Task.Run(() => Download(productName, module, cts.Token));
        }

        public void DownloadModules(string productName, List<string> moduleNames)
        {
            foreach (var name in moduleNames ?? new List<string>())
                DownloadModule(productName, name);
        }

        /// <summary>Stops a running download and keeps what it copied.</summary>
        public void PauseDownload(string productName, string moduleName)
        {
            Stop(productName, moduleName, true);
        }

        public void PauseDownload(string productName, List<string> moduleNames)
        {
            foreach (var name in moduleNames ?? new List<string>())
                Stop(productName, name, true);
        }

        /// <summary>Stops a running download and drops what it copied.</summary>
        public void CancelDownload(string productName, string moduleName)
        {
            if (!Stop(productName, moduleName, false))
                DeleteDownload(productName, moduleName);
        }

        public void InstallModule(string productName, string moduleName)
        {
            var module = Find(productName, moduleName);
            lock (_lock)
            {
                ThrowIfDisposed();
            }
            Task.Run(() => Install(productName, module));
        }

        public void InstallModules(string productName, List<string> moduleNames)
        {
            foreach (var name in moduleNames ?? new List<string>())
                InstallModule(productName, name);
        }

        public void UninstallModule(string productName, string moduleName)
        {
            if (string.IsNullOrEmpty(moduleName))
                throw new ArgumentException("A module needs a name.", nameof(moduleName));
            lock (_lock)
            {
                ThrowIfDisposed();
            }
            Task.Run(() => Uninstall(productName, moduleName));
        }

        public void UninstallModules(string productName, List<string> moduleNames)
        {
            foreach (var name in moduleNames ?? new List<string>())
                UninstallModule(productName, name);
        }

        internal static string DownloadFolder(string productName, string moduleName)
        {
            return Path.Combine(BrisaRiaProperties.UpdatePath, "Downloads", productName ?? string.Empty, moduleName ?? string.Empty);
        }

        internal static UpdateStatus GetStatus(string productName, string moduleName)
        {
            lock (_statusLock)
            {
                if (_running.TryGetValue(Key(productName, moduleName), out var running))
                    return running;
            }
            var version = ManifestFolder.Installed(BrisaRiaProperties.UpdatePath, productName ?? string.Empty);
            if (moduleName != null && version.ContainsKey(moduleName))
                return UpdateStatus.Installed;
            var folder = DownloadFolder(productName, moduleName);
            if (File.Exists(Path.Combine(folder, "downloaded")))
                return UpdateStatus.Downloaded;
            if (Directory.Exists(folder) && Directory.GetFiles(folder, "*.part").Length > 0)
                return UpdateStatus.Paused;
            return UpdateStatus.NotDownloaded;
        }

        private void Download(string productName, UpdateModule module, CancellationToken token)
        {
            var key = Key(productName, module.Name);
            var result = DownloadResult.Failed;
            try
            {
                var folder = DownloadFolder(productName, module.Name);
                Directory.CreateDirectory(folder);
                var source = SourcePath(module.DownloadUrl);
                if (source == null)
                {
                    // Nothing to fetch: the module is ready to install.
                    File.WriteAllText(Path.Combine(folder, "downloaded"), module.ModuleVersion ?? string.Empty);
                    result = DownloadResult.Successful;
                    return;
                }

                var target = Path.Combine(folder, Path.GetFileName(source));
                var part = target + ".part";
                using (var input = File.OpenRead(source))
                using (var output = new FileStream(part, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    long total = input.Length;
                    long done = Math.Min(output.Length, total);
                    input.Position = done;
                    output.Position = done;
                    var buffer = new byte[_chunk];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (token.IsCancellationRequested)
                            break;
                        output.Write(buffer, 0, read);
                        done += read;
                        ModuleDownloadProgress?.Invoke(this, new DownloadProgressEventArgs(module.Name, done, total));
                    }
                }

                if (token.IsCancellationRequested)
                {
                    bool keep;
                    lock (_lock)
                    {
                        keep = _keepPart.TryGetValue(key, out var k) && k;
                    }
                    if (!keep)
                        DeleteDownload(productName, module.Name);
                    result = keep ? DownloadResult.Paused : DownloadResult.Cancelled;
                    return;
                }

                if (File.Exists(target))
                    File.Delete(target);
                File.Move(part, target);
                File.WriteAllText(Path.Combine(folder, "downloaded"), module.ModuleVersion ?? string.Empty);
                result = DownloadResult.Successful;
            }
            catch (Exception)
            {
                result = DownloadResult.Failed;
            }
            finally
            {
                lock (_lock)
                {
                    _downloads.Remove(key);
                    _keepPart.Remove(key);
                }
                SetRunning(key, null);
                ModuleDownloadComplete?.Invoke(this, new DownloadCompleteEventArgs(module.Name, result));
            }
        }

        private void Install(string productName, UpdateModule module)
        {
            ModuleInstallStart?.Invoke(this, new ModuleInstallStartEventArgs(module.Name));
            var result = InstallResult.Failed;
            try
            {
                bool hasPayload = SourcePath(module.DownloadUrl) != null;
                if (!hasPayload || GetStatus(productName, module.Name) == UpdateStatus.Downloaded)
                {
                    Register(productName, module.Name, module.ModuleVersion);
                    result = InstallResult.Successful;
                }
            }
            catch (Exception)
            {
                result = InstallResult.Failed;
            }
            ModuleInstallComplete?.Invoke(this, new ModuleInstallCompleteEventArgs(module.Name, result));
        }

        private void Uninstall(string productName, string moduleName)
        {
            ModuleUninstallStart?.Invoke(this, new ModuleUninstallStartEventArgs(moduleName));
            var result = InstallResult.Failed;
            try
            {
                if (Unregister(productName, moduleName))
                {
                    DeleteDownload(productName, moduleName);
                    result = InstallResult.Successful;
                }
            }
            catch (Exception)
            {
                result = InstallResult.Failed;
            }
            ModuleUninstallComplete?.Invoke(this, new ModuleUninstallCompleteEventArgs(moduleName, result));
        }

        private static void Register(string productName, string moduleName, string version)
        {
            lock (_statusLock)
            {
                var file = ProductFile(productName);
                var doc = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("Product", new XAttribute("Name", productName)));
                var existing = doc.Root.Elements("Module").FirstOrDefault(m => string.Equals((string)m.Attribute("Name"), moduleName, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                    existing.SetAttributeValue("Version", version ?? "0.0.0");
                else
                    doc.Root.Add(new XElement("Module", new XAttribute("Name", moduleName), new XAttribute("Version", version ?? "0.0.0")));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                doc.Save(file);
            }
        }

        private static bool Unregister(string productName, string moduleName)
        {
            lock (_statusLock)
            {
                var file = ProductFile(productName);
                if (!File.Exists(file))
                    return false;
                var doc = XDocument.Load(file);
                var found = doc.Root.Elements("Module").Where(m => string.Equals((string)m.Attribute("Name"), moduleName, StringComparison.OrdinalIgnoreCase)).ToList();
                if (found.Count == 0)
                    return false;
                found.ForEach(m => m.Remove());
                doc.Save(file);
                return true;
            }
        }

        private static string ProductFile(string productName)
        {
            return Path.Combine(BrisaRiaProperties.UpdatePath, "Products", productName + ".xml");
        }

        private static void DeleteDownload(string productName, string moduleName)
        {
            var folder = DownloadFolder(productName, moduleName);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>The file a DownloadUrl names when it is a local path or a file: URI, else null.</summary>
        private static string SourcePath(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile)
                return File.Exists(uri.LocalPath) ? uri.LocalPath : null;
            var path = Path.IsPathRooted(url) ? url : Path.Combine(BrisaRiaProperties.UpdatePath, url);
            return File.Exists(path) ? path : null;
        }

        private UpdateModule Find(string productName, string moduleName)
        {
            var module = GetOptionalModules(productName)
                .FirstOrDefault(m => string.Equals(m.Name, moduleName, StringComparison.OrdinalIgnoreCase));
            if (module == null)
                throw new ArgumentException("No optional module " + moduleName + " is offered for " + productName + ".", nameof(moduleName));
            return WithProduct(module, productName);
        }

        private bool Stop(string productName, string moduleName, bool keepPart)
        {
            var key = Key(productName, moduleName);
            lock (_lock)
            {
                if (!_downloads.TryGetValue(key, out var cts))
                    return false;
                _keepPart[key] = keepPart;
                cts.Cancel();
                return true;
            }
        }

        private static UpdateModule WithProduct(UpdateModule module, string productName)
        {
            if (string.IsNullOrEmpty(module.ProductName))
                module.ProductName = productName;
            return module;
        }

        private static void SetRunning(string key, UpdateStatus? status)
        {
            lock (_statusLock)
            {
                if (status.HasValue)
                    _running[key] = status.Value;
                else
                    _running.Remove(key);
            }
        }

        private static string Key(string productName, string moduleName)
        {
            return (productName ?? string.Empty) + "/" + (moduleName ?? string.Empty);
        }
    }
}
