// Stand-in for Ixtelin.Updater.UpdateClient (the vendor update client; its update server is not
// rebuilt here): the product and devices registered with it are kept for the client's lifetime,
// and it answers from the local folder read by ManifestFolder (BrisaRiaProperties.UpdatePath).
// There is no updater UI and the product's own updates are not installed, so ShowUpdates shows
// nothing and PrepareForUpdate is never raised; the optional modules are downloaded, installed and
// uninstalled from that folder (UpdateClient.Modules.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtelin.ActionService;
using Ixtelin.ServiceClientBase;

namespace Ixtelin.Updater
{
    public partial class UpdateClient : IDisposable
    {
        private readonly object _lock = new object();
        private readonly List<ProductDetails> _products = new List<ProductDetails>();
        private readonly List<IxtelinDevice> _devices = new List<IxtelinDevice>();
        private bool _disposed;

        public event EventHandler<UpdatesAvailableEventArgs> UpdatesAvailable;
        public event EventHandler<PrepareForUpdateEventArgs> PrepareForUpdate;
        public event EventHandler<ModuleUninstallCompleteEventArgs> ModuleUninstallComplete;

        /// <summary>
        /// Registers (or registers again, replacing the details) a product by its name.
        /// </summary>
        public void RegisterForUpdates(ProductDetails product)
        {
            if (product == null || string.IsNullOrEmpty(product.Name))
                throw new ArgumentException("A product needs a name.", nameof(product));

            lock (_lock)
            {
                ThrowIfDisposed();
                _products.RemoveAll(p => p.Name == product.Name);
                _products.Add(product);
            }
        }

        public List<IxtelinDevice> GetRegisteredDevices()
        {
            lock (_lock)
            {
                return _devices.ToList();
            }
        }

        /// <summary>
        /// A device already registered (same vendor, product and edition) is not added twice.
        /// </summary>
        public void RegisterDevice(IxtelinDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            lock (_lock)
            {
                ThrowIfDisposed();
                if (!_devices.Any(d => Same(d, device)))
                    _devices.Add(device);
            }
        }

        public void UnregisterDevice(IxtelinDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            lock (_lock)
            {
                ThrowIfDisposed();
                _devices.RemoveAll(d => Same(d, device));
            }
        }

        /// <summary>
        /// Asks the server for updates; UpdatesAvailable is raised when there are any.
        /// </summary>
        public void CheckForUpdates()
        {
            var updates = GetUpdates();
            if (updates.Count > 0)
                UpdatesAvailable?.Invoke(this, new UpdatesAvailableEventArgs(updates));
        }

        /// <summary>
        /// For each registered product, the offered modules that are not optional, are for a
        /// registered device (or for every device) and are newer than the installed version (or
        /// not installed); one item per product that has any.
        /// </summary>
        public List<UpdateItem> GetUpdates()
        {
            List<ProductDetails> products;
            List<IxtelinDevice> devices;
            lock (_lock)
            {
                ThrowIfDisposed();
                products = _products.ToList();
                devices = _devices.ToList();
            }

            var root = BrisaRiaProperties.UpdatePath;
            var items = new List<UpdateItem>();
            foreach (var product in products)
            {
                var installed = ManifestFolder.Installed(root, product.Name);
                var modules = ManifestFolder.Offered(root, product.Name)
                    .Where(m => !m.Optional && m.AppliesTo(devices))
                    .Where(m => ManifestFolder.IsNewer(m.Version, installed.TryGetValue(m.Name, out var v) ? v : null))
                    .ToList();
                if (modules.Count == 0)
                    continue;

                var size = modules.Sum(m => m.Size);
                items.Add(new UpdateItem
                {
                    Name = product.Name,
                    IconPath = product.IconPath ?? string.Empty,
                    Description = string.Join(", ", modules.Select(m => string.IsNullOrEmpty(m.DisplayName) ? m.Name : m.DisplayName)),
                    CurrentVersion = product.CurrentVersion?.ToString() ?? string.Empty,
                    Date = modules.Max(m => m.Date),
                    Size = size,
                    DisplaySize = ManifestFolder.DisplaySize(size),
                    Modules = modules.Select(m => m.ToUpdateModule()).ToList(),
                });
            }
            return items;
        }

        /// <summary>
        /// The optional modules offered for the product that are for a registered device (or for
        /// every device), installed or not.
        /// </summary>
        public List<UpdateModule> GetOptionalModules(string productName)
        {
            List<IxtelinDevice> devices;
            lock (_lock)
            {
                ThrowIfDisposed();
                devices = _devices.ToList();
            }

            return ManifestFolder.Offered(BrisaRiaProperties.UpdatePath, productName)
                .Where(m => m.Optional && m.AppliesTo(devices))
                .Select(m => m.ToUpdateModule())
                .ToList();
        }

        /// <summary>
        /// Would open the updater's window; there is none here.
        /// </summary>
        public void ShowUpdates()
        {
            lock (_lock)
            {
                ThrowIfDisposed();
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                _products.Clear();
                _devices.Clear();
            }
        }

        private static bool Same(IxtelinDevice a, IxtelinDevice b)
        {
            return a.Vid == b.Vid && a.Pid == b.Pid && a.Edition == b.Edition;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(UpdateClient));
        }
    }
}
