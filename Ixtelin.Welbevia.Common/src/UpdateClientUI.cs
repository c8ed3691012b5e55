/*
 * Wraps a single UpdateClient and exposes optional-module queries and download, install,
 * uninstall, pause and cancel commands, each passing the fixed string "Emily3" as the first
 * argument. The client's progress, completion and disconnect events are re-raised as this class's
 * own events with simpler argument lists, so the UI subscribes here and not to the client. Every
 * public method catches exceptions from the client and writes them to RzLogger instead of
 * rethrowing. Callers therefore see a failure only as an empty or partly filled list, or as an
 * event that never arrives. The instance is obtained through Instance(), which creates it on first
 * use.
 */
using Ixtelin.Welbevia.Logging;

using Ixtelin.Updater;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;            
using System.Reflection;

namespace Ixtelin.Welbevia.Common
{
    /// <summary>
    /// Gathers optional module updates through the update client
    /// and provides functionality to initiate their downloading and installation
    /// through calls to update client
    /// </summary>
    public class UpdateClientUI
    {
        /// <summary>
        /// Holds the one instance returned by Instance(); it stays null until the first call.
        /// </summary>
        private static UpdateClientUI _instance;
        private UpdateClient _client;

        /// <summary>
        /// Private so that Instance() is the only way to build the wrapper, which means the
        /// client's events are subscribed once for the lifetime of the singleton.
        /// </summary>
        private UpdateClientUI()
        {
            _client = new UpdateClient();
            IsOptionalModulesLoaded = false;

            // Each client event is bridged to the matching public event below; a public event with
            // no subscribers is skipped by the null-conditional Invoke.
            _client.ModuleDownloadComplete += _client_ModuleDownloadComplete;
            _client.ModuleDownloadProgress += _client_ModuleDownloadProgress;
            _client.ModuleInstallStart += _client_ModuleInstallStart;
            _client.ModuleInstallComplete += _client_ModuleInstallComplete;
            _client.ModuleUninstallStart += _client_ModuleUninstallStart;
            _client.ModuleUninstallComplete += _client_ModuleUninstallComplete;

            // A disconnect is logged before being forwarded, so it is recorded even when nobody
            // listens to OnSynapseServiceDisconnected.
            _client.Disconnected += _client_Disconnected;
        }

        private void _client_Disconnected(object sender, EventArgs e)
        {
            RzLogger.WriteLine("Disconnected: Ixtelin Central Service Disconnected");
            OnSynapseServiceDisconnected?.Invoke(e);
        }

        private void _client_ModuleUninstallComplete(object sender, ModuleUninstallCompleteEventArgs e)
        {
            OnUninstallComplete?.Invoke(e.ModuleName, e.Result);
        }

        private void _client_ModuleUninstallStart(object sender, ModuleUninstallStartEventArgs e)
        {
            OnUninstallStart?.Invoke(e.ModuleName);
        }

        private void _client_ModuleInstallComplete(object sender, ModuleInstallCompleteEventArgs e)
        {
            OnInstallComplete?.Invoke(e.ModuleName, e.Result);
        }

        private void _client_ModuleInstallStart(object sender, ModuleInstallStartEventArgs e)
        {
            OnInstallStart?.Invoke(e.ModuleName);
        }

        /// <summary>
        /// The client's Tag is passed on as the module name, so the download events identify a
        /// module only through whatever the client puts in Tag.
        /// </summary>
        private void _client_ModuleDownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            OnDownloadProgress?.Invoke(e.Tag, e.BytesReceived, e.BytesTotal);
        }

        private void _client_ModuleDownloadComplete(object sender, DownloadCompleteEventArgs e)
        {
            OnDownloadComplete?.Invoke(e.Tag, e.Result);
        }

        /// <summary>
        /// Converts each UpdateModule into a Module. If the client call or a conversion throws, the
        /// exception is logged and the list is returned with the modules added so far, which is
        /// empty when the client call itself fails.
        /// </summary>
        public List<Module> GetOptionalModules()
        {
            List<Module> modules = new List<Module>();
            try
            {
                List<UpdateModule> updateModules = _client.GetOptionalModules("Emily3");
                RzLogger.WriteLine(MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + MethodBase.GetCurrentMethod().Name + " Backend response: \r\n" + updateModules.ToString());
                foreach (UpdateModule um in updateModules)
                {
                    modules.Add(new Module(um));
                }
                // Reached only when the fetch and every conversion succeed, so the flag signals
                // that a full module list has been read at least once. It is never reset to false
                // afterwards.
                IsOptionalModulesLoaded = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in GetOptionalModules\r\n" + ex.ToString());
            }
            return modules;
        }

        /// <summary>
        /// Works like GetOptionalModules but asks the client for available modules, and logs the
        /// concatenated ToString of the converted modules rather than of the raw response.
        /// </summary>
        public List<Module> GetAvailableOptionalModules()
        {
            List<Module> modules = new List<Module>();
            try
            {
                List<UpdateModule> updateModules = _client.GetAvailableOptionalModules("Emily3");
                string moduleData = string.Empty;

                foreach (UpdateModule um in updateModules)
                {
                    modules.Add(new Module(um));
                }

                // Builds the log text by appending each module's ToString with no separator
                // between entries.
                modules.ToList().ForEach(x => moduleData += x.ToString());
                RzLogger.WriteLine(MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + MethodBase.GetCurrentMethod().Name + " Backend response: \r\n" + moduleData);

                // Sets the same loaded flag as GetOptionalModules, so either query counts as
                // loaded.
                IsOptionalModulesLoaded = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in GetAvailableOptionalModules\r\n" + ex.ToString());
            }
            return modules;
        }

        /// <summary>
        /// Builds Module objects from InstalledModule records and leaves IsOptionalModulesLoaded
        /// untouched, so reading installed modules alone does not mark modules as loaded.
        /// </summary>
        public List<Module> GetInstalledOptionalModules()
        {
            List<Module> modules = new List<Module>();
            try
            {
                List<InstalledModule> installedModules = _client.GetInstalledOptionalModules("Emily3");
                string moduleData = string.Empty;

                foreach (InstalledModule im in installedModules)
                {
                    modules.Add(new Module(im));
                }

                modules.ToList().ForEach(x => moduleData += x.ToString());
                RzLogger.WriteLine(MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + MethodBase.GetCurrentMethod().Name + " Backend response: \r\n" + moduleData);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in GetInstalledOptionalModules\r\n" + ex.ToString());
            }
            return modules;
        }

        /// <summary>
        /// Starts a download through the client and returns; progress and completion arrive later
        /// through OnDownloadProgress and OnDownloadComplete.
        /// </summary>
        public void DownloadModule(string moduleName)
        {
            try
            {
                _client.DownloadModule("Emily3", moduleName);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in DownloadModule\r\n" + ex.ToString());
            }
        }

        public void InstallModule(string moduleName)
        {
            try
            {
                _client.InstallModule("Emily3", moduleName);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in InstallModule\r\n" + ex.ToString());
            }
        }

        public void UninstallModule(string moduleName)
        {
            try
            {
                _client.UninstallModule("Emily3", moduleName);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in UninstallModule\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// The batch commands hand the whole name list to the client in one call, so one exception
        /// logs and abandons the entire batch.
        /// </summary>
        public void DownloadModules(List<string> moduleNames)
        {
            try
            {
                _client.DownloadModules("Emily3", moduleNames);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in DownloadModules\r\n" + ex.ToString());
            }
        }

        public void InstallModules(List<string> moduleNames)
        {
            try
            {
                _client.InstallModules("Emily3", moduleNames);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in InstallModules\r\n" + ex.ToString());
            }
        }

        public void UninstallModules(List<string> moduleNames)
        {
            try
            {
                _client.UninstallModules("Emily3", moduleNames);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in UninstallModules\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Passes the list to the client's PauseDownload overload that takes a list, while
        /// PauseDownload below uses its single-name overload.
        /// </summary>
        public void PauseDownloads(List<string> moduleNames)
        {
            try
            {
                _client.PauseDownload("Emily3", moduleNames);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in PauseDownloads\r\n" + ex.ToString());
            }
        }

        public void PauseDownload(string moduleName)
        {
            try
            {
                _client.PauseDownload("Emily3", moduleName);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in PauseDownload\r\n" + ex.ToString());
            }
        }

        public void CancelDownload(string moduleName)
        {
            try
            {
                _client.CancelDownload("Emily3", moduleName);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in CancelDownload\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Passes the given string unchanged to the client's single-name CancelDownload, the same
        /// call CancelDownload makes.
        /// </summary>
        public void CancelDownloads(string moduleNames)
        {
            try
            {
                _client.CancelDownload("Emily3", moduleNames);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("BACKEND - UpdateClientUI: Exception in CancelDownloads\r\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Starts false in the constructor and is set to true by a successful GetOptionalModules or
        /// GetAvailableOptionalModules.
        /// </summary>
        public bool IsOptionalModulesLoaded { get; set; }

        /// <summary>
        /// Creates the wrapper on the first call and returns the same object on every later call;
        /// the check and assignment take no lock.
        /// </summary>
        public static UpdateClientUI Instance()
        {
            if (_instance == null)
            {
                _instance = new UpdateClientUI();
                return _instance;
            }
            else
            {
                return _instance;
            }
        }

        /// <summary>
        /// These delegate types define the argument lists of the public events; the download ones
        /// receive the client's Tag as moduleName and its byte counts as downloaded and total.
        /// </summary>
        public delegate void OnModuleDownloadComplete(string moduleName, DownloadResult result);
        public delegate void OnModuleDownloadProgress(string moduleName, long downloaded, long total);
        public delegate void OnModuleInstallComplete(string moduleName, InstallResult result);
        public delegate void OnModuleInstallStart(string moduleName);
        public delegate void OnModuleUninstallComplete(string moduleName, InstallResult result);
        public delegate void OnModuleUninstallStart(string moduleName);
        public delegate void OnDisconnected(EventArgs e);

        /// <summary>
        /// Raised on whichever thread the UpdateClient raises its own events, since the bridge
        /// handlers invoke them directly.
        /// </summary>
        public event OnModuleUninstallComplete OnUninstallComplete;
        public event OnModuleUninstallStart OnUninstallStart;
        public event OnModuleInstallStart OnInstallStart;
        public event OnModuleInstallComplete OnInstallComplete;
        public event OnModuleDownloadProgress OnDownloadProgress;
        public event OnModuleDownloadComplete OnDownloadComplete;
        public event OnDisconnected OnSynapseServiceDisconnected;
    }
}
