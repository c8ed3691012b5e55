/*
 * Builds one process-wide SimpleInjector container the first time Instance is read. It scans every
 * DLL under a folder inside the common application data directory and keeps a file only if two
 * checks pass. WinVerifyTrust must report its signature as valid, and its signing certificate must
 * equal the .cer file in the application base directory. Of those, only assemblies exporting an
 * IPackage implementation are registered as packages. When a TypeLoadException names one of them,
 * that assembly is dropped and the rest are retried; the host's own singletons are then added and
 * the container is verified. Most failures are traced instead of thrown, so callers may receive a
 * container with fewer registrations than expected.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using SimpleInjector;
using SimpleInjector.Packaging;
using System.Diagnostics;
using Common.Host;

namespace Welbevia.Host
{
    public class BootStrapper
    {
        #region Singleton
        /// <summary>
        /// Lazy's default mode runs the private constructor once, even under concurrent first
        /// access. An exception thrown by that constructor is cached and rethrown on every later
        /// read of Instance.
        /// </summary>
        private static readonly Lazy<BootStrapper> _instance = new Lazy<BootStrapper>(() => new BootStrapper());
        public static BootStrapper Instance { get { return _instance.Value; } }
        #endregion

        #region DI
        public Container Container { get; private set; }
        /// <summary>
        /// The container itself is the IServiceProvider. GetService returns null for a type nothing
        /// registered, for example when the runtime folder is missing, instead of throwing.
        /// </summary>
        public IServiceProvider ServiceProvider { get { return Container; } }
        #endregion

        private static readonly Guid WinTrustActionGenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary>
        /// Managed mirror of the native file-info block. Sequential layout and field order must
        /// match the native struct, and cbStruct carries its marshalled size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo
        {
            public uint cbStruct;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// Managed mirror of the native trust-data block handed to WinVerifyTrust. Only cbStruct,
        /// dwUIChoice, dwUnionChoice and pFile are set below; every other field stays zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustData
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, WinTrustData pWVTData);

        /// <summary>
        /// Returns true only when WinVerifyTrust returns 0 for the given path. The file-info block
        /// is copied into unmanaged memory because WinTrustData refers to it through a raw pointer.
        /// </summary>
        private static bool IsSignatureValid(string file)
        {
            var fileInfo = new WinTrustFileInfo { cbStruct = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo)), pcwszFilePath = file };
            var pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                Marshal.StructureToPtr(fileInfo, pFile, false);
                var data = new WinTrustData { cbStruct = (uint)Marshal.SizeOf(typeof(WinTrustData)), dwUIChoice = 2, dwUnionChoice = 1, pFile = pFile };
                return WinVerifyTrust(IntPtr.Zero, WinTrustActionGenericVerifyV2, data) == 0;
            }
            finally
            {
                // DestroyStructure releases the unmanaged copy of the path string that
                // StructureToPtr made, and only then is the block itself freed. Both steps run
                // even if the verification call throws.
                Marshal.DestroyStructure(pFile, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(pFile);
            }
        }

        private BootStrapper()
        {
            var watch = Stopwatch.StartNew();
            Container = new Container();

            Trace.TraceInformation("****************************DI Module Start****************************");
            // If the runtime_binary_path setting is missing, Path.Combine throws here, outside any
            // catch, and the exception escapes through Instance. A missing certificate file below
            // fails the same way.
            var runtime_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConfigurationManager.AppSettings["runtime_binary_path"]);
            if (!Directory.Exists(runtime_path))
            {
                Trace.TraceError("{0} does not exist!", runtime_path);
            }
            else
            {
                var assemblies = new List<Assembly>();
                // Reference certificate that every plugin's signer must equal. It is loaded once,
                // before the scan starts.
                var cert = new X509Certificate2(X509Certificate.CreateFromCertFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ixtelin.cer")));

                foreach (var assemblyFile in Directory.GetFiles(runtime_path, "*.dll", SearchOption.AllDirectories))
                {
                    try
                    {
                        var sameKey = false;

                        // CreateFromSignedFile throws for an unsigned DLL. That lands in the catch
                        // below, which skips only this file.
                        var certPlugin = new X509Certificate2(X509Certificate.CreateFromSignedFile(assemblyFile));
                        if (cert != null && certPlugin != null && IsSignatureValid(assemblyFile))
                        {
                            // X509Certificate equality compares issuer and serial number. The
                            // result stays false unless the trust check above succeeded.
                            sameKey = cert.Equals(certPlugin);
                        }

                        if (!sameKey)
                        {
                            Trace.TraceInformation(String.Format("{0} is not verified ixtelin assembly!. Aborting.", assemblyFile));
                            continue;
                        }

                        var assembly = Assembly.LoadFile(assemblyFile);
                        // Only assemblies exporting at least one public type that implements
                        // IPackage are passed on to RegisterPackages.
                        if (!assembly.GetExportedTypes().Any(x => x.GetInterfaces().Contains(typeof(IPackage))))
                        {
                            Trace.TraceInformation(String.Format("{0} does not implement interface. Aborting.", assemblyFile));
                            continue;
                        }

                        assemblies.Add(assembly);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(String.Format("{0}: {1}", assemblyFile, e.Message));
                    }
                }
                try
                {
                    // Each pass either succeeds, drops one assembly, or gives up, so n assemblies
                    // need at most n + 1 attempts. For example, with [A, B, C] and a
                    // TypeLoadException whose message contains B's full name, the next attempt
                    // uses [A, C].
                    var bDone = false;
                    while (bDone.Equals(false))
                    {
                        try
                        {
                            Container.RegisterPackages(assemblies);
                            bDone = true;
                        }
                        catch (TypeLoadException e)
                        {
                            Trace.TraceError(String.Format("TypeLoadException occurs: {0}", e.Message));

                            // The failing assembly is identified only by its full name appearing
                            // in the exception text. If no name matches, package registration
                            // stops.
                            var faultyAssembly = assemblies.FirstOrDefault(x => e.Message.Contains(x.FullName));
                            if (faultyAssembly != null)
                            {
                                assemblies.Remove(faultyAssembly);
                                continue;
                            }
                            else
                            {
                                Trace.TraceError("Failed to identify faulting assembly, exiting RegisterPackages routine");
                                bDone = true;
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.TraceError(String.Format("Exception occurs, exiting RegisterPackages routine: {0}", e.Message));
                            bDone = true;
                        }
                    }

                    // One singleton registration is shared by both interfaces, so ISystemStatus
                    // and ISystemEvents resolve to the same SystemEventsHandler instance.
                    var instanceSystemStatus = Lifestyle.Singleton.CreateRegistration<SystemEventsHandler>(Container);
                    Container.AddRegistration(typeof(ISystemStatus), instanceSystemStatus);
                    Container.AddRegistration(typeof(ISystemEvents), instanceSystemStatus);

                    // These host services are still registered when package registration stopped
                    // early, because they sit after the retry loop in the same try.
                    Container.Register<IServiceStatus, ServiceStatusHandler>(Lifestyle.Singleton);
                    Container.Register<IProcessExtensions, ProcessExtensions>(Lifestyle.Singleton);

                    Container.Verify();
                }
                catch (DiagnosticVerificationException e)
                {
                    // Verification failures are only traced. The container is kept and returned to
                    // callers as it is.
                    Trace.TraceError(e.Message);
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                }
            }
            watch.Stop();
            var elapsed = watch.ElapsedMilliseconds;
            Trace.TraceInformation(String.Format("DI loading took {0} milliseconds", elapsed));
            Trace.TraceInformation("****************************DI Module End****************************");
        }
    }
}
