/*
 * Gives callers one entry point for loading configurator plugins, top views and macro module
 * plugins. Initialize stores the application path, and each getter then builds a fresh
 * RzConfiguratorPluginManager, initializes it with that path and delegates to it. Initialize must
 * therefore run first, or every search starts from an empty path. Dropping the manager between
 * calls loses no plugins, because the instances are held in the process-wide MemoryCache.Default.
 */
using System.Windows;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Common;
using System.Runtime.Caching;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.Configurator
{
    public class RzConfiguratorHost
    {
        RzConfiguratorPluginManager pluginManager = new RzConfiguratorPluginManager();
        /// <summary>
        /// Only this path carries over between calls; every getter replaces the manager built in
        /// the constructor or by an earlier call.
        /// </summary>
        string appPath = "";

        public RzConfiguratorHost()
        {
            
            pluginManager = new RzConfiguratorPluginManager();
        }

        public void Initialize(string apppath)
        {
            appPath = apppath;
            pluginManager.Initialize(appPath);
        }

        public IRzConfiguratorPlugin GetPlugin(string plugin)
        {
            pluginManager = new RzConfiguratorPluginManager();
            pluginManager.Initialize(appPath);
            return pluginManager.GetPlugIn(plugin);
        }
        
        public IRzConfiguratorPlugin GetPluginForMacro(string plugin, MacroPluginDeviceType macroPluginDeviceType)
        {
            pluginManager = new RzConfiguratorPluginManager();
            pluginManager.Initialize(appPath);
            return pluginManager.GetPluginForMacro(plugin, macroPluginDeviceType);
        }

        public IRzConfiguratorPlugin GetTopView(DeviceInfo objDevice)
        {
            pluginManager = new RzConfiguratorPluginManager();
            pluginManager.Initialize(appPath);
            return pluginManager.GetTopView(objDevice);
        }

        public global::Welbevia.Macros.Plugins.IMacroPluginLib.IMacroPlugin GetModulePlugin(string plugin, string entryPoint)
        {
            pluginManager = new RzConfiguratorPluginManager();
            pluginManager.Initialize(appPath);
            return pluginManager.GetModulePlugIn(plugin, entryPoint);
        }        
    }
}
