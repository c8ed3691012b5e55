/*
 * Tests host helpers directly: device path parsing and copying files into a bin folder. The
 * bootstrapper, the detection thread and the web host are tested through HostDomain, a separate
 * app domain whose config points runtime_binary_path at a temp folder. HostProbe runs inside that
 * domain and returns only strings or string arrays, which cross the domain boundary by value.
 * SigningKeys makes a one-day certificate with openssl and signs a DLL with osslsigncode, so that
 * the bootstrapper can be given one signed and one unsigned package.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Accounts.Offline;
using Common.DeviceDetection;
using Common.Host;
using Common.Internal;
using Contract.Common;
using Controller.DeviceLib;
using DeviceSimulator;
using Microsoft.Owin.Hosting;
using SimpleInjector;
using SimpleInjector.Packaging;
using Welbevia.Host;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The host (326 Welbevia.Host). BootStrapper, DeviceDetectionThread and Startup read App.config
    /// and the BootStrapper singleton, so those tests run in an app domain of their own whose config
    /// points the runtime folder at a temporary one (HostDomain).
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// The three cases are a HID interface path, a Bluetooth HID path with its own vid/pid
        /// form, and an upper-case USB path; each must yield the vendor and product ids given
        /// alongside it.
        /// </summary>
        [Theory]
        [InlineData(@"\\?\hid#vid_1532&pid_0084&mi_00#7&2a2d2f2b&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}", 0x1532, 0x0084)]
        [InlineData(@"\\?\hid#{00001124-0000-1000-8000-00805f9b34fb}_vid&00021532_pid&0014&col02#8&327038eb&0&0001#{4d1e55b2-f16f-11cf-88cb-001111000030}", 0x1532, 0x0014)]
        [InlineData(@"\\?\USB#VID_1532&PID_0510#00000000#{a5dcbf10-6530-11d2-901f-00c04fb951ed}", 0x1532, 0x0510)]
        public void GetIdFromDevicePath_ReadsVidAndPidOfHidBluetoothAndUsbPaths(string path, int vid, int pid)
        {
            ushort v = 0, p = 0;

            Assert.True(DriverHelper.GetIdFromDevicePath(path, ref v, ref p));
            Assert.Equal((ushort)vid, v);
            Assert.Equal((ushort)pid, p);
        }

        [Fact]
        public void GetIdFromDevicePath_RejectsAPathOfNoKnownForm()
        {
            ushort v = 0, p = 0;

            // This ACPI path has no VID or PID part, so the parse must report false.
            Assert.False(DriverHelper.GetIdFromDevicePath(@"\\?\ACPI#PNP0303#4&1d401fb5&0#{884b96c3-56ef-11d1-bc8c-00a0c91405dd}", ref v, ref p));
        }

        [Fact]
        public void CopyDirToBin_CopiesNewerFilesAndKeepsNewerTargets()
        {
            var root = NewTempDir();
            try
            {
                var staging = Directory.CreateDirectory(Path.Combine(root, "Staging")).FullName;
                var bin = Path.Combine(root, "Bin");
                File.WriteAllText(Path.Combine(staging, "A.dll"), "new A");
                File.WriteAllText(Path.Combine(staging, "B.dll"), "staged B");
                Directory.CreateDirectory(bin);
                File.WriteAllText(Path.Combine(bin, "B.dll"), "newer B");
                // The staged B is made an hour older than the B already in Bin, so the copy must
                // skip it; only A is copied, which gives the count of 1.
                File.SetLastWriteTime(Path.Combine(staging, "B.dll"), DateTime.Now.AddHours(-1));

                var copied = DirectoryHelper.CopyDirToBin(staging, bin);

                Assert.Equal(1u, copied);
                Assert.Equal("new A", File.ReadAllText(Path.Combine(bin, "A.dll")));
                Assert.Equal("newer B", File.ReadAllText(Path.Combine(bin, "B.dll")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void CopyFileToBin_CopiesThatFileAloneFromItsFolderTree()
        {
            var root = NewTempDir();
            try
            {
                var sdk = Directory.CreateDirectory(Path.Combine(root, "bin")).FullName;
                File.WriteAllText(Path.Combine(sdk, "RzAPIChromaSDK.dll"), "api");
                // The source tree also holds x64/Other.dll, and only the named file may land in
                // the target, which does not exist before the call.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(sdk, "x64")).FullName, "Other.dll"), "other");
                var target = Path.Combine(root, "ChromaAPI");

                Assert.Equal(1u, DirectoryHelper.CopyFileToBin(Path.Combine(sdk, "RzAPIChromaSDK.dll"), target));
                Assert.Equal(new[] { "RzAPIChromaSDK.dll" }, Directory.GetFiles(target).Select(Path.GetFileName));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void DeviceDetectionThread_UnplugAndPlugReachTheSimulatedMouseAndTheHostHearsThem()
        {
            // Each host test gets a fresh domain and temp root, so every test sees its own
            // BootStrapper singleton.
            using (var host = new HostDomain(NewTempDir()))
            {
                var calls = host.Probe.UnplugAndPlugTheMouse();

                // Each notification reaches the mouse through the device service, which detection
                // (066) follows and which tells the host it has handled the device; the host then
                // drops the mouse's second removal, so the arrival is not held behind it.
                Assert.Equal(new[] { "removed 0F90", "host removed 0F90", "added 0F90", "host added 0F90" }, calls);
            }
        }

        [Fact]
        public void BootStrapper_LoadsTheSignedPackageAndSkipsTheUnsignedOne()
        {
            var root = NewTempDir();
            // The certificate and the roots file are written into the base directory, which is
            // also the new domain's ApplicationBase; finally deletes them so later domains start
            // without them.
            var cer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixtelin.cer");
            var roots = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trusted-roots.pem");
            try
            {
                var bin = Directory.CreateDirectory(Path.Combine(root, "Bin")).FullName;
                var keys = SigningKeys.Make(root);
                File.Copy(keys.Certificate, cer, true);
                File.Copy(keys.Root, roots, true);
                // Only Accounts.Offline.dll is signed and Controller.DeviceLib.dll is copied
                // unsigned, so afterwards IAccounts must be registered and DeviceController must
                // not.
                keys.Sign(typeof(OfflineAccountsPackage).Assembly.Location, Path.Combine(bin, "Accounts.Offline.dll"));
                File.Copy(typeof(DeviceControllerPackage).Assembly.Location, Path.Combine(bin, "Controller.DeviceLib.dll"));

                using (var host = new HostDomain(root))
                {
                    var registered = host.Probe.BootStrapperRegistrations();

                    Assert.Contains(typeof(Common.BrisaRia.Accounts.IAccounts).FullName, registered);
                    Assert.DoesNotContain(typeof(DeviceController).FullName, registered);
                }
            }
            finally
            {
                File.Delete(cer);
                File.Delete(roots);
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void WebHost_ServesDeviceGetAllFromTheConnectedList()
        {
            using (var host = new HostDomain(NewTempDir()))
            {
                var response = host.Probe.GetAllOverHttp(ClientTests.FreePort());

                // The body must be a JSON array holding the device that GetAllOverHttp put into
                // the connected list.
                Assert.StartsWith("200 [", response);
                Assert.Contains("\"Name\":\"Test Blade\"", response);
            }
        }

        private static string NewTempDir()
        {
            // The GUID in the name gives each call its own folder, so repeated runs do not
            // collide.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "HostTests-" + Guid.NewGuid().ToString("N"))).FullName;
        }
    }

    /// <summary>
    /// An app domain whose App.config (this test assembly's, plus the host's appSettings) points
    /// runtime_binary_path at root/Bin; root is deleted on Dispose.
    /// </summary>
    public sealed class HostDomain : IDisposable
    {
        private readonly string _root;

        public HostDomain(string root)
        {
            _root = root;
            var config = Path.Combine(root, "host.config");
            var own = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // When there is no config file of its own, the domain starts from an empty
            // configuration element.
            var doc = File.Exists(own) ? XDocument.Load(own) : new XDocument(new XElement("configuration"));
            // All existing appSettings are removed and a new section holding only these two keys
            // is put first.
            doc.Root.Elements("appSettings").Remove();
            doc.Root.AddFirst(new XElement("appSettings",
                ClientTests.Setting("runtime_binary_path", Path.Combine(root, "Bin")),
                ClientTests.Setting("signalr_route", "/signalr")));
            doc.Save(config);

            // The new domain loads assemblies from the same base directory as this one, so
            // HostProbe and the host types resolve there.
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            };
            var domain = AppDomain.CreateDomain("HostTests-" + Path.GetFileName(root), null, setup);
            // HostProbe derives from MarshalByRefObject, so this is a proxy and every call on
            // Probe runs inside the new domain.
            Probe = (HostProbe)domain.CreateInstanceAndUnwrap(typeof(HostProbe).Assembly.FullName, typeof(HostProbe).FullName);
        }

        public HostProbe Probe { get; }

        /// <summary>
        /// The domain is not unloaded: under Mono 6.8 a domain created after another was unloaded
        /// crashed (SIGSEGV in SimpleInjector's registration code); it goes with the test process.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }
    }

    /// <summary>
    /// Runs inside a HostDomain, against that domain's BootStrapper singleton.
    /// </summary>
    public class HostProbe : MarshalByRefObject
    {
        public string[] BootStrapperRegistrations()
        {
            // Lists the service type name of every registration the bootstrapper's container holds
            // after loading the packages from Bin.
            return BootStrapper.Instance.Container.GetCurrentRegistrations().Select(x => x.ServiceType.FullName).ToArray();
        }

        /// <summary>
        /// The host's detection thread over the device side as the host joins it, fed the
        /// mouse's removal (twice, as for its two interfaces) and then its arrival; returns what
        /// detection (066) and the host heard.
        /// </summary>
        public string[] UnplugAndPlugTheMouse()
        {
            // Compose adds the device side and its overrides to the bootstrapper's container
            // itself, so the host and these lookups share one set of registrations.
            var container = DeviceTests.Compose(BootStrapper.Instance.Container);
            var detection = container.GetInstance<IDeviceDetection>();
            var service = container.GetInstance<IDeviceDetectionService>();
            var thread = new DeviceDetectionThread();
            // A BlockingCollection lets the test wait for events that are raised on other threads.
            var calls = new BlockingCollection<string>();
            detection.DeviceRemoved += args => calls.Add("removed " + args.Device.Product_ID.ToString("X4"));
            detection.DeviceAdded += args => calls.Add("added " + args.Device.Product_ID.ToString("X4"));
            // Heard after the thread has heard them.
            service.DeviceRemovedHost += (pid, eid, handle) => calls.Add("host removed " + pid.ToString("X4"));
            service.DeviceAddedHost += (pid, eid, handle) => calls.Add("host added " + pid.ToString("X4"));

            var mouse = SimulatedDevice.Mouse.Product_ID;
            var heard = new List<string>();
            // Waiting for two calls after the first removal keeps it ahead of the second removal
            // and the arrival, which are queued together and then waited on for two more calls.
            thread.Enqueue(Vendor.Ixtelin, mouse, Win32PInvoke.DBT_DEVICEREMOVECOMPLETE);
            Take(calls, heard, 2);
            thread.Enqueue(Vendor.Ixtelin, mouse, Win32PInvoke.DBT_DEVICEREMOVECOMPLETE);
            thread.Enqueue(Vendor.Ixtelin, mouse, Win32PInvoke.DBT_DEVICEARRIVAL);
            Take(calls, heard, 2);
            thread.Stop();
            return heard.ToArray();
        }

        private static void Take(BlockingCollection<string> calls, List<string> heard, int count)
        {
            string call;
            // count-- is tested first, so nothing is taken past the count. The 10-second timeout
            // ends the wait, and a missing event then shows up as a shorter array instead of a
            // hang.
            while (count-- > 0 && calls.TryTake(out call, TimeSpan.FromSeconds(10)))
                heard.Add(call);
        }

        public string GetAllOverHttp(int port)
        {
            var container = BootStrapper.Instance.Container;
            container.RegisterPackages(new[]
            {
                typeof(DeviceDetectionPackage).Assembly,
                typeof(DeviceControllerPackage).Assembly,
                typeof(OfflineAccountsPackage).Assembly
            });
            container.RegisterSingleton<ITextLogger>(new ListLogger());
            // Skips the client (WPF) types that Mono lists in this domain once another test loaded them.
            container.RegisterSingleton<System.Web.Http.Dispatcher.IHttpControllerTypeResolver>(new WindowsHostSide.LoadableControllerTypes());
            // The device is put straight into the connected list, so GetAll answers from it
            // without detection taking part.
            container.GetInstance<IThreadSafeList<ConnectedDevice>>().Add(new ConnectedDevice(new Device { Name = "Test Blade", Product_ID = 0x233, Vendor_ID = 0x1532, Handle = 1 }));

            var url = "http://127.0.0.1:" + port;
            // The web app and the client are both disposed when the using blocks end, before the
            // result is returned.
            using (WebApp.Start<Startup>(url))
            using (var client = new HttpClient())
            {
                var response = client.GetAsync(url + "/api/Device/GetAll").Result;
                // Returns the status code and the body separated by a space, for example "200
                // [...]".
                return (int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result;
            }
        }
    }

    /// <summary>
    /// A throwaway code-signing certificate (openssl) and Authenticode signing (osslsigncode), as
    /// the install step signs the package DLLs.
    /// </summary>
    public class SigningKeys
    {
        /// <summary>
        /// Paths of the private key and of the PEM certificate, set in Make and used again by Sign.
        /// </summary>
        private string _key;
        private string _pem;

        public string Certificate { get; private set; }

        /// <summary>The certificate as PEM, for the stand-in's trusted root store.</summary>
        public string Root { get { return _pem; } }

        public static SigningKeys Make(string dir)
        {
            var keys = new SigningKeys
            {
                _key = Path.Combine(dir, "key.pem"),
                _pem = Path.Combine(dir, "cert.pem"),
                Certificate = Path.Combine(dir, "ixtelin.cer")
            };
            // Creates a self-signed RSA 2048 certificate with an unencrypted key (-nodes) that is
            // valid for one day.
            Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout \"{keys._key}\" -out \"{keys._pem}\" -days 1 -subj /CN=HostTests");
            // Converts the same certificate to DER and writes it as the .cer file.
            Run("openssl", $"x509 -in \"{keys._pem}\" -outform DER -out \"{keys.Certificate}\"");
            return keys;
        }

        public void Sign(string input, string output)
        {
            // Authenticode-signs the input with the PEM certificate and key and writes the result
            // to output; the input file is left as it was.
            Run("osslsigncode", $"sign -certs \"{_pem}\" -key \"{_key}\" -in \"{input}\" -out \"{output}\"");
        }

        private static void Run(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe can fill and block the child while the other one is being
                // drained.
                var error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A non-zero exit code throws with the command line and its error output, so the
                // test fails at the step that broke.
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"{file} {args}: {error.Result}");
            }
        }
    }
}
