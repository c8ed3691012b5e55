using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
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
            Join(container, _logger);
            return container;
        }

        internal static void Join(Container container, ITextLogger logger)
        {
            container.RegisterSingleton<ITextLogger>(logger);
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
            container.Register<IUpdates>(() => new UpdatesManager(logger, container.GetInstance<IAccounts>(),
                container.GetInstance<IServiceStatus>(), container.GetInstance<ISystemEvents>(),
                container.GetInstance<IDeviceDetection>(), container.GetInstance<IThreadSafeList<PluggedDevice>>(), null),
                Lifestyle.Singleton);
        }

        // The host (326's BootStrapper container and Startup) serving the joined packages in an
        // app domain of its own, as the other host tests run it, and a SignalR client for its
        // AccountsHub and UpdatesHub; connect() starts the client once the test's handlers are on.
        static void WithHubs(Action<HubsHostSide, Action, IHubProxy, IHubProxy> use)
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hubs-" + Guid.NewGuid().ToString("N"))).FullName;
            var url = "http://127.0.0.1:" + ClientTests.FreePort();
            var config = ClientTests.ClientConfig(root, url);
            // Under Mono a new domain lists the assemblies that the test assembly references and
            // that another domain has loaded, the client's WPF ones among them, and the hub search
            // of the SignalR stand-in fails on their types (HubLocator.Scan, a 500 on negotiate).
            // Shadow-copied into a folder of its own, the test assembly is a new image whose
            // references this domain resolves itself. The domain is not unloaded (see HostDomain).
            var domain = AppDomain.CreateDomain("AccountsUpdatesTests-" + Path.GetFileName(root), null,
                new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = config,
                    ApplicationName = Path.GetFileName(root),
                    ShadowCopyFiles = "true",
                    CachePath = Path.Combine(root, "Shadow"),
                });
            var host = (HubsHostSide)domain.CreateInstanceAndUnwrap(typeof(HubsHostSide).Assembly.FullName, typeof(HubsHostSide).FullName);
            host.Start();
            try
            {
                using (var connection = new HubConnection(url + "/signalr", false))
                {
                    var accounts = connection.CreateHubProxy("AccountsHub");
                    var updates = connection.CreateHubProxy("UpdatesHub");
                    use(host, () =>
                    {
                        var started = Wait(connection.Start().ContinueWith(t => t.Exception?.GetBaseException().ToString()));
                        Assert.True(started == null, started + "\n" + host.Log());
                        // The hubs' OnConnected may run after Start returns: wait until both
                        // managers list the client, so their events reach it.
                        Assert.True(host.ClientsListed(), host.Log());
                    }, accounts, updates);
                }
            }
            finally
            {
                host.Stop();
                Directory.Delete(root, true);
            }
        }

        static T Wait<T>(Task<T> task)
        {
            Assert.True(task.Wait(TimeSpan.FromSeconds(20)), "no answer from the hub");
            return task.Result;
        }

        [Fact]
        public void AccountsHubLogsInReadsAndDeletesASettingAndLogsOut()
        {
            var folder = "tests-" + Guid.NewGuid().ToString("N");
            WithHubs((host, connect, hub, _) =>
            {
                var login = new TaskCompletionSource<SynapseLoginResult>();
                var logout = new TaskCompletionSource<SynapseLogoutReason>();
                hub.On<SynapseLoginResult>("OnLoginComplete", r => login.TrySetResult(r));
                hub.On<SynapseLogoutReason>("OnLogoutComplete", r => logout.TrySetResult(r));
                connect();

                Assert.True(Wait(hub.Invoke<bool>("Login")));
                Assert.Equal(SynapseLoginResult.Success, Wait(login.Task));
                Assert.Equal(0u, host.SetSetting(folder, "Profile.xml"));
                Assert.Single(Wait(hub.Invoke<IList<SettingDefinitionInfo>>("GetSettingList", folder, (SettingSourceEnum)0)));
                Assert.Equal(0u, Wait(hub.Invoke<uint>("DeleteFolder", folder)));
                Assert.Empty(Wait(hub.Invoke<IList<SettingDefinitionInfo>>("GetSettingList", folder, (SettingSourceEnum)0)));

                Assert.True(Wait(hub.Invoke<bool>("Logout")));
                Wait(logout.Task);
                Assert.False(Wait(hub.Invoke<bool>("IsLoggedInUser")));
            });
        }

        // 210's AccountsClient against the hub, from an app domain of its own (it reads App.config's
        // uri): once its caller stops it, the close that Stop raises does not connect it again.
        [Fact]
        public void AccountsClientStaysDisconnectedAfterStop()
        {
            var folder = "tests-" + Guid.NewGuid().ToString("N");
            WithHubs((host, connect, hub, _) =>
            {
                var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "accounts-client-" + Guid.NewGuid().ToString("N"))).FullName;
                try
                {
                    Assert.Equal(0u, host.SetSetting(folder, "Profile.xml"));
                    var client = ClientTests.InDomain<AccountsClientSide>(ClientTests.ClientConfig(root, host.Uri()), "AccountsClient");
                    Assert.Equal("True True True False", client.StartListStopAndList(folder));
                }
                finally
                {
                    Directory.Delete(root, true);
                }
            });
        }

        [Fact]
        public void UpdatesHubRegistersTheSimulatedMouseAndListsItsUpdatesFromTheFolder()
        {
            WithHubs((host, connect, accounts, hub) =>
            {
                var available = new TaskCompletionSource<int>();
                hub.On<int>("OnUpdatesAvailable", n => available.TrySetResult(n));
                connect();
                Assert.True(Wait(accounts.Invoke<bool>("Login")));

                Assert.True(Wait(hub.Invoke<bool>("RegisterForUpdates", 1u, new List<Device> { Mouse })));
                Assert.True(Wait(hub.Invoke<bool>("CheckForUpdates")));
                Assert.Equal(1, Wait(available.Task));

                // Only the mouse's module: the keyboard's is for a device not registered, Synapse
                // is installed at its offered version and ChromaConnect is optional.
                var item = Assert.Single(Wait(hub.Invoke<IList<UpdateItemInfo>>("GetUpdates")));
                Assert.Equal("Emily3", item.Name);
                var module = Assert.Single(item.Modules);
                Assert.Equal(new[] { "MouseFirmware", "1.1.0", "2 KB" }, new[] { module.DisplayName, module.ModuleVersion, module.DisplaySize });
                Assert.Equal("ChromaConnect", Assert.Single(Wait(hub.Invoke<IList<UpdateModuleInfo>>("GetAdditionalModules"))).DisplayName);
                // 015 does not ask the update client for installed modules ("Not yet supported").
                Assert.Null(Wait(hub.Invoke<IList<UpdateModuleInfo>>("GetInstalledModules")));
            });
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

    /// <summary>
    /// The host in its own app domain: 326's BootStrapper container with the accounts and updates
    /// packages joined as in AccountsUpdatesTests.Join, served by 326's Startup at App.config's uri.
    /// </summary>
    public class HubsHostSide : MarshalByRefObject
    {
        // Hub calls log from several threads at once.
        class LockedLogger : ITextLogger
        {
            readonly ListLogger _lines = new ListLogger();
            public string Text { get { lock (_lines) return string.Join("\n", _lines.Lines.Where(x => !x.EndsWith("ClientList items"))); } }
            void Add(Action<ListLogger> add) { lock (_lines) add(_lines); }
            public void Trace(string message) => Add(l => l.Trace(message));
            public void Trace(string format, params object[] args) => Add(l => l.Trace(format, args));
            public void Debug(string message) => Add(l => l.Debug(message));
            public void Debug(string format, params object[] args) => Add(l => l.Debug(format, args));
            public void Info(string message) => Add(l => l.Info(message));
            public void Info(string format, params object[] args) => Add(l => l.Info(format, args));
            public void Warn(string message) => Add(l => l.Warn(message));
            public void Warn(string format, params object[] args) => Add(l => l.Warn(format, args));
            public void Error(string message) => Add(l => l.Error(message));
            public void Error(string format, params object[] args) => Add(l => l.Error(format, args));
            public void Fatal(string message) => Add(l => l.Fatal(message));
            public void Fatal(string format, params object[] args) => Add(l => l.Fatal(format, args));
        }

        readonly LockedLogger _logger = new LockedLogger();
        // What the host's web server and SignalR trace (a failed request, a failed hub call).
        readonly StringWriter _trace = new StringWriter();
        IDisposable _app;

        public void Start()
        {
            Trace.Listeners.Add(new TextWriterTraceListener(_trace));
            AccountsUpdatesTests.Join(BootStrapper.Instance.Container, _logger);
            _app = WebApp.Start<Startup>(System.Configuration.ConfigurationManager.AppSettings["uri"]);
        }

        public bool ClientsListed()
        {
            var container = BootStrapper.Instance.Container;
            return SpinWait.SpinUntil(() =>
                container.GetInstance<IThreadSafeList<AccountsClient>>().Count > 0 &&
                container.GetInstance<IThreadSafeList<UpdatesClient>>().Count > 0, 10000);
        }

        public uint SetSetting(string folder, string file)
        {
            return BootStrapper.Instance.Container.GetInstance<IAccounts>().SetSettings(folder, file, new byte[] { 1, 2, 3 });
        }

        public string Log() => _logger.Text + "\n" + _trace;

        public string Uri() => System.Configuration.ConfigurationManager.AppSettings["uri"];

        public void Stop() => _app?.Dispose();
    }

    /// <summary>210's AccountsClient, in the app domain whose config points it at the host.</summary>
    public class AccountsClientSide : MarshalByRefObject
    {
        /// <summary>
        /// "started listed stopped listed-after-stop": the setting list is read while the hub is
        /// connected, then again for five seconds after Stop.
        /// </summary>
        public string StartListStopAndList(string folder)
        {
            var client = Ixtelin.Welbevia.Common.AccountsClient.Instance();
            bool started = client.StartAccountHub();
            bool listed = client.GetSettingList(folder, 0).Result;
            bool stopped = client.Stop();
            bool listedAfter = false;
            for (int i = 0; i < 25 && !listedAfter; i++)
            {
                Thread.Sleep(200);
                listedAfter = client.GetSettingList(folder, 0).Result;
            }
            return started + " " + listed + " " + stopped + " " + listedAfter;
        }
    }
}
