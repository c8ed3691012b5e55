using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Accounts.Offline;
using Common.BrisaRia.Accounts;
using Common.BrisaRia.Updates;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Contract.Central;
using Contract.Common;
using DeviceSimulator;
using Hub.BrisaRia.Accounts;
using Hub.BrisaRia.Updates;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.Owin.Hosting;
using Owin;
using SimpleInjector;
using Welbevia.Host;
using Xunit;

namespace Program.Tests
{
    [Collection("SignalR GlobalHost")]
    public class AccountsUpdatesTests : IDisposable
    {
        // As the host's DummyDevices.xml does: the simulated devices are connected but not plugged
        // through the native enumerator, so nothing registers them for updates on its own.
        class SimulatedDummyDevices : IDummyDeviceManager
        {
            public IEnumerable<Device> DummyDevices => SimulatedDevice.All.Select(d => d.ToDevice());
        }

        public class HubStartup
        {
            public static Container Container;

            public void Configuration(IAppBuilder app)
            {
                var activator = new SimpleInjectorHubActivator(Container);
                GlobalHost.DependencyResolver.Register(typeof(IHubActivator), () => activator);
                app.MapSignalR("/signalr", new HubConfiguration());
            }
        }

        static readonly Device Mouse = SimulatedDevice.Mouse.ToDevice();
        readonly string _updates = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
        readonly ListLogger _logger = new ListLogger();

        public AccountsUpdatesTests()
        {
            // The local update server of the Ixtelin.Updater stand-in: a module for the simulated
            // mouse, one for the keyboard, one for every device and an optional one.
            Directory.CreateDirectory(Path.Combine(_updates, "Manifests"));
            Manifest("mouse", $"<Module Name='MouseFirmware' Version='1.1.0' Size='2048'><Device Vid='{Mouse.Vendor_ID}' Pid='{Mouse.Product_ID}'/></Module>");
            Manifest("blade", "<Module Name='BladeFirmware' Version='2.0.0'><Device Vid='0x1532' Pid='0x0233'/></Module>");
            Manifest("synapse", "<Module Name='Synapse' Version='3.2.0'/>");
            Manifest("chroma", "<Module Name='ChromaConnect' Version='1.0.0' Optional='true'/>");
            File.WriteAllText(Path.Combine(_updates, "Manifests", "notes.xml"), "<Notes/>");
            Directory.CreateDirectory(Path.Combine(_updates, "Products"));
            File.WriteAllText(Path.Combine(_updates, "Products", "Emily3.xml"), "<Product Name='Emily3'><Module Name='Synapse' Version='3.2.0'/></Product>");
            Environment.SetEnvironmentVariable("IXTELIN_UPDATE_PATH", _updates);
        }

        void Manifest(string name, string xml) => File.WriteAllText(Path.Combine(_updates, "Manifests", name + ".xml"), xml);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("IXTELIN_UPDATE_PATH", null);
            Directory.Delete(_updates, true);
        }

        // The accounts and updates packages with the account stand-in and the device chain, as
        // the host joins them. The game manager (045) is left out: UpdatesManager takes it as
        // optional (null: the update UI is never held back for a game).
        Container Compose()
        {
            var container = new Container();
            container.RegisterSingleton<ITextLogger>(_logger);
            container.RegisterPackages(new[]
            {
                typeof(OfflineAccountsPackage).Assembly,
                typeof(AccountsHubPackage).Assembly,
                typeof(BrisaRiaUpdatesPackage).Assembly,
                typeof(UpdateHubPackage).Assembly,
                typeof(DeviceDetectionPackage).Assembly,
                typeof(Common.DeviceCallbacks.DeviceCallbacksPackage).Assembly,
                typeof(Common.Configurator.ConfiguratorPackage).Assembly,
                typeof(Configurator.NoDevice.NoDevicePackage).Assembly,
                typeof(Hub.DeviceEvents.DeviceEventsHubPackage).Assembly,
                typeof(DeviceSimulatorPackage).Assembly,
            });
            var systemEvents = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(container);
            container.AddRegistration(typeof(ISystemEvents), systemEvents);
            container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
            container.Options.AllowOverridingRegistrations = true;
            container.Register<IDummyDeviceManager, SimulatedDummyDevices>(Lifestyle.Singleton);
            container.Register<IUpdates>(() => new UpdatesManager(_logger, container.GetInstance<IAccounts>(),
                container.GetInstance<IServiceStatus>(), container.GetInstance<ISystemEvents>(),
                container.GetInstance<IDeviceDetection>(), container.GetInstance<IThreadSafeList<PluggedDevice>>(), null),
                Lifestyle.Singleton);
            return container;
        }

        // Serves the container's hubs at /signalr and connects a SignalR client to them.
        static void WithHubs(Container container, Action<Action, IHubProxy, IHubProxy> use)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var previous = GlobalHost.DependencyResolver.GetService(typeof(IHubActivator));
            HubStartup.Container = container;
            try
            {
                using (WebApp.Start<HubStartup>(url))
                using (var connection = new HubConnection(url + "/signalr", false))
                {
                    var accounts = connection.CreateHubProxy("AccountsHub");
                    var updates = connection.CreateHubProxy("UpdatesHub");
                    use(() =>
                    {
                        Wait(connection.Start().ContinueWith(t => t.Exception == null));
                        // The hubs' OnConnected may run after Start returns: wait until both
                        // managers list the client, so their events reach it.
                        Assert.True(System.Threading.SpinWait.SpinUntil(() =>
                            container.GetInstance<IThreadSafeList<AccountsClient>>().Count > 0 &&
                            container.GetInstance<IThreadSafeList<UpdatesClient>>().Count > 0, 10000));
                    }, accounts, updates);
                }
            }
            finally
            {
                GlobalHost.DependencyResolver.Register(typeof(IHubActivator), () => previous);
            }
        }

        static T Wait<T>(Task<T> task)
        {
            Assert.True(task.Wait(TimeSpan.FromSeconds(20)), "no answer from the hub");
            return task.Result;
        }

        [Fact]
        public void UpdatesFollowTheRegisteredDevicesAndUnregisteringNeedsARegisteredMode()
        {
            var container = Compose();
            var manager = container.GetInstance<IUpdatesManager>();
            container.GetInstance<IAccounts>().TryLogin();
            var keyboard = SimulatedDevice.CharlotteKeyboard.ToDevice();

            Assert.True(manager.RegisterDevicesForUpdate(new List<Device> { Mouse, keyboard }));
            Assert.False(manager.RegisterDeviceForUpdates(Mouse));
            Assert.Equal(new[] { "BladeFirmware", "MouseFirmware" },
                manager.GetUpdates().Single().Modules.Select(m => m.DisplayName).OrderBy(n => n));

            Assert.False(manager.UnregisterDeviceForUpdates(Mouse));
            Assert.Equal(2, manager.GetUpdates().Single().Modules.Count);

            manager.RegisterForUpdates(1);
            Assert.True(manager.UnregisterDeviceForUpdates(Mouse));
            Assert.Equal("BladeFirmware", manager.GetUpdates().Single().Modules.Single().DisplayName);
        }

        // An account service whose conflict resolution fails at the server.
        class FailingConflictAccounts : OfflineAccounts, IAccounts
        {
            public readonly List<DataSyncItemInfo> Resolved = new List<DataSyncItemInfo>();

            public new void ResolveConflict(DataSyncItemInfo item, SettingSourceEnum source)
            {
                Resolved.Add(item);
                throw new IOException("server gone");
            }
        }

        [Fact]
        public void ResolvingAConflictReachesTheAccountAndItsFailureIsOnlyLogged()
        {
            var accounts = new FailingConflictAccounts();
            var hub = new AccountsHub(_logger, new AccountsHubManager(_logger, accounts, new AccountsClientList(_logger)));
            var item = new DataSyncItemInfo { Name = "Profiles/Default.xml" };

            hub.ResolveConflict(item, (SettingSourceEnum)1);

            Assert.Same(item, Assert.Single(accounts.Resolved));
            Assert.Contains("Error: ResolveConflict: Resolution failed - server gone", _logger.Lines);
        }

        [Fact]
        public void ASyncIsNotStartedWhileAnotherIsInProgress()
        {
            var accounts = new OfflineAccounts();
            var manager = new AccountsHubManager(_logger, accounts, new AccountsClientList(_logger));

            manager.OnSyncProgress(new SyncProgressEventArgsInfo { TotalItems = 2 });
            manager.StartSync("Profiles");
            Assert.Null(accounts.GetLastSyncDate());

            manager.OnSyncComplete(SyncStatusEnum.COMPLETE);
            manager.StartSync("Profiles");
            Assert.NotNull(accounts.GetLastSyncDate());
        }

        // Runs one of the programs under Mono (or directly on Windows) and waits for it.
        static void Run(string exe, string arguments, string workingDirectory, IDictionary<string, string> environment)
        {
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                WorkingDirectory = workingDirectory,
            };
            foreach (var pair in environment)
                start.EnvironmentVariables[pair.Key] = pair.Value;
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.True(process.ExitCode == 0, errors);
            }
        }

        // The build output, not the shadow copy the test runs from: the programs run from there.
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(AccountsUpdatesTests).Assembly.CodeBase).LocalPath);
        static readonly string RegistrationLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Ixtelin", "MelviRex", "Logs", "MelviRex.log");

        [Fact]
        public void ManifestRegistrationRegistersTheProductAndModulesOfTheManifestFolder()
        {
            var exe = Path.Combine(Bin, "MelviRex.exe");
            var dir = "manifests-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(Bin, dir));
            try
            {
                File.WriteAllText(Path.Combine(Bin, dir, "synapse.xml"), "<Module Name='Synapse' Product='Emily3' Version='3.1.0' Primary='true'/>");
                File.WriteAllText(Path.Combine(Bin, dir, "blade.xml"), "<Module Name='BladeFirmware' Version='1.0.0'/>");

                Run(exe, "-d " + dir, Bin, new Dictionary<string, string> { { "IXTELIN_UPDATE_PATH", _updates } });
            }
            finally
            {
                Directory.Delete(Path.Combine(Bin, dir), true);
            }

            var product = System.Xml.Linq.XDocument.Load(Path.Combine(_updates, "Products", "Emily3.xml")).Root;
            Assert.Equal("3.1.0", (string)product.Attribute("Version"));
            Assert.Equal(new[] { "BladeFirmware 1.0.0", "Synapse 3.1.0" },
                product.Elements("Module").Select(m => m.Attribute("Name").Value + " " + m.Attribute("Version").Value).OrderBy(s => s));
        }

        [Fact]
        public void ManifestRegistrationWithoutArgumentsLogsItsUsage()
        {
            var exe = Path.Combine(Bin, "MelviRex.exe");
            var before = File.Exists(RegistrationLog) ? new FileInfo(RegistrationLog).Length : 0;

            Run(exe, "", Bin, new Dictionary<string, string>());

            using (var stream = new FileStream(RegistrationLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(before, SeekOrigin.Begin);
                var added = new StreamReader(stream).ReadToEnd();
                Assert.Contains("ERROR MelviRex [(null)] - No arguments passed.", added);
                Assert.Contains("Usage: -d <ManifestDir>", added);
            }
        }

        [Fact]
        public void UninstallerRunsACopyOfEachNamedComponentsUninstallerOnItsInstallDir()
        {
            if (Type.GetType("Mono.Runtime") == null)
                return; // the registry stand-in below is Mono's file registry

            var root = Path.Combine(Path.GetTempPath(), "uninstall-" + Guid.NewGuid().ToString("N"));
            var install = Path.Combine(root, "Install");
            var work = Path.Combine(root, "Work");
            Directory.CreateDirectory(install);
            Directory.CreateDirectory(work);
            try
            {
                var script = Path.Combine(install, "uninst.sh");
                File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"$(pwd)/ran.txt\"\n");
                Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
                // Mono keeps HKLM in files under MONO_REGISTRY_PATH: write the component's keys
                // there, as its installer would.
                var registry = Path.Combine(root, "Registry");
                var key = Path.Combine(registry, "LocalMachine", "software", "ixtelin", "welbevia", "chromaconnect");
                Directory.CreateDirectory(key);
                File.WriteAllText(Path.Combine(key, "values.xml"),
                    $"<values><value name=\"UninstallerPath\" type=\"string\">{script}</value><value name=\"InstallDir\" type=\"string\">{install}</value></values>");

                Run(Path.Combine(Bin, "Common.Uninstaller.exe"), "ChromaConnect NotInstalled", work,
                    new Dictionary<string, string> { { "MONO_REGISTRY_PATH", registry } });

                Assert.Equal("/S _?=" + install, File.ReadAllText(Path.Combine(work, "ran.txt")).Trim());
                Assert.False(File.Exists(Path.Combine(work, "uninst.sh")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
