/*
 * Finds plugin assemblies on disk, either by name or by the current device, loads them and returns
 * an instance of a plugin type they contain. Initialize sets the base folder where every search
 * starts. Each lookup then takes an assembly already held in ApplicationSetting's Assemblies by
 * file name, or loads the file, and creates instances of the matching types. GetPlugIn, the
 * Standard case of GetPluginForMacro and GetModulePlugIn keep their instances in the process-wide
 * MemoryCache.Default, so later managers get the same object back. GetTopView and the Toggled case
 * build a new instance on each call. GetPlugIn and GetPluginForMacro log any failure and return
 * null, while GetTopView and the file search in GetModulePlugIn let exceptions reach the caller.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Globalization;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using System.IO;
using Ixtelin.Welbevia.Configurator.Plugins;
using System.Runtime.Caching;
using Welbevia.Macros.Plugins.IMacroPluginLib;

namespace Ixtelin.Welbevia.Configurator
{
    public class RzConfiguratorPluginManager
    {
        /// <summary>
        /// Base folder for every search. Several paths append "..\\" directly, so it is expected to
        /// end with a directory separator; the branches that add "\\..\\" work either way.
        /// </summary>
        string pluginsPath = "";
        public void Initialize(string apppath)
        {
            pluginsPath = apppath;
        }

        /// <summary>
        /// Turns the plugin name into one assembly file through the branches below and uses the
        /// first match. It returns the instance cached under that assembly's simple name, creating
        /// and caching it on first use.
        /// </summary>
        public IRzConfiguratorPlugin GetPlugIn(string plugin)
        {
            Type pluginBasetype = typeof(IRzConfiguratorPlugin);
            IRzConfiguratorPlugin iRzConfiguratorPlugin = null;
            string[] result = null;
            // Every step from the file search to instance creation sits inside this try, so a
            // failure at any point ends in the catch at the bottom.
            try
            {
                // Basic mode skips every special case and searches the whole plugin tree by
                // title-cased name. For example, "chroma studio" becomes
                // "Ixtelin.ChromaStudio.UI.dll".
                if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    result = Directory.GetFiles(pluginsPath, "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToLower() == "synapse" || plugin.ToLower() == "setting" || plugin.ToLower() == "profiles")
                {
                    // The name is lower-cased before title-casing because ToTitleCase leaves
                    // all-capital words unchanged, so "SETTING" and "setting" both become
                    // "Setting" and the file Ixtelin.Setting.UI.dll.
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    // Existence is checked under Ixtelin.Synapse.UI and Ixtelin.Profiles.UI, but the
                    // search then runs in a folder named after the plugin itself. If that folder
                    // is missing, Directory.GetFiles throws, and the outer catch then returns
                    // null.
                    if (File.Exists(pluginsPath + "..\\Ixtelin.Synapse.UI\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "..\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI", "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                    else if (File.Exists(pluginsPath + "..\\Ixtelin.Profiles.UI\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "..\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI", "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                    else
                        result = Directory.GetFiles(pluginsPath, "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToUpper() == Constants.IXTELIN_CHROMA_MODULE)
                {
                    // The file name here is fixed and not built from plugin. A copy in the Chroma
                    // Studio folder two levels above pluginsPath is used before one found anywhere
                    // under pluginsPath.
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    if(File.Exists(pluginsPath + "\\..\\..\\Chroma Studio\\Ixtelin.ChromaStudio.UI\\Ixtelin.ChromaStudio.UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "\\..\\..\\Chroma Studio\\Ixtelin.ChromaStudio.UI\\", "Ixtelin.ChromaStudio.UI.dll", SearchOption.AllDirectories);
                    else
                    result = Directory.GetFiles(pluginsPath, "Ixtelin.ChromaStudio.UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToLower()=="hue")
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    // Hue has no fallback search. If this folder is missing, Directory.GetFiles
                    // throws and the outer catch returns null.
                    result = Directory.GetFiles(pluginsPath + "\\..\\..\\Ixtelin.Welbevia.Hue\\", "Ixtelin.Welbevia.HueUI.dll", SearchOption.AllDirectories);
                }
                // Macros
                else if (plugin.ToUpper() == Constants.IXTELIN_MACRO_MODULE)
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    // The macro module is matched by its fixed assembly name anywhere under
                    // pluginsPath, whereas GetModulePlugIn looks only in Macro.Dependencies.
                    result = Directory.GetFiles(pluginsPath, "Welbevia.Macros.Plugins.Main.dll", SearchOption.AllDirectories);
                }
                else if(plugin.ToLower() == "macroconnecteddevices")
                {
                    // Only this one folder is searched. A missing folder throws and an empty
                    // result fails at result[0], so both cases end in the outer catch with null.
                    result = Directory.GetFiles(pluginsPath + "..\\..\\Macro\\Ixtelin.MacroConnectedDevices.UI\\", "Ixtelin.MacroConnectedDevices.UI.dll", SearchOption.AllDirectories);
                }
                else if(plugin.ToLower() == "macrocustomizedevice")
                {
                    result = Directory.GetFiles(pluginsPath + "\\..\\..\\Macro\\Ixtelin.Macros.Customize.UI\\", "Ixtelin.Macros.Customize.UI.dll", SearchOption.AllDirectories);                    
                }
                else
                {
                    // Device views are picked by product and edition of the current device. A
                    // child device uses its parent's product id, so for parent 1234 and edition 2
                    // the file is "Ixtelin.1234_2.UI.dll".
                    DeviceInfo objDeviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    uint productId = objDeviceInfo.Product_ID;
                    var devInfo = DeviceHelper.GetDeviceInstance(objDeviceInfo);
                    if (devInfo.ParentId != 0)
                    {
                        productId = DeviceHelper.GetDeviceInstance(objDeviceInfo).ParentId;
                    }
                    // The device's own folder two levels above pluginsPath is checked first, as in
                    // the example above. The whole tree under pluginsPath is searched only when
                    // that file is absent.
                    if (File.Exists(pluginsPath + "..\\..\\Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI\\Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "..\\..\\Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI\\", "Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI.dll", SearchOption.AllDirectories);
                    else
                        result = Directory.GetFiles(pluginsPath, "Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI.dll", SearchOption.AllDirectories);
                }
                // An empty result is only logged here. The result[0] below then throws
                // IndexOutOfRangeException, which the outer catch logs again before null is
                // returned.
                if (!result.Any())
                {
                    RzLogger.WriteLogs(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, string.Format("ERROR: Device {0} plugin not found in output", ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name)));
                }

                Assembly dllToLoad;
                // An assembly already held by ApplicationSetting is reused by its file name, such
                // as "Ixtelin.ChromaStudio.UI.dll", so the same file is not loaded again with
                // LoadFile. Only the first path found is used.
                if (!ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(result[0]).Name, out dllToLoad))
                {
                    dllToLoad = Assembly.LoadFile(result[0]);
                }
                // Abstract classes and interfaces that extend IRzConfiguratorPlugin pass this
                // filter too; the loop skips them when creating instances.
                var types = dllToLoad.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList();
                // MemoryCache.Default is shared by the whole process, so its entries outlive this
                // manager and the new managers the host creates on each call.
                MemoryCache memoryCache = MemoryCache.Default;
                foreach(Type item in types)
                {
                    // The key is the assembly's simple name, the part of FullName before the first
                    // comma, such as "Ixtelin.ChromaStudio.UI". Once one instance has been cached,
                    // every later type in the list and every later call takes the else branch.
                    if (!memoryCache.Contains(dllToLoad.FullName.Split(',').FirstOrDefault()))
                    {
                        if (!item.IsAbstract)
                        {
                            // Creates an instance of the plugin.
                            try
                            {
                                RzLogger.UIPerformanceTimeLog("Loading plugin dll using reflection Start - " + dllToLoad.FullName.Split(',').FirstOrDefault());
                                // CreateInstance by full type name needs a public parameterless
                                // constructor.
                                iRzConfiguratorPlugin = dllToLoad.CreateInstance(item.FullName) as IRzConfiguratorPlugin;
                                RzLogger.UIPerformanceTimeLog("Loading plugin dll using reflection End - " + dllToLoad.FullName.Split(',').FirstOrDefault());

                                // InfiniteAbsoluteExpiration sets no time limit on the entry, so
                                // later calls get this same object back.
                                memoryCache.Add(dllToLoad.FullName.Split(',').FirstOrDefault(), iRzConfiguratorPlugin, ObjectCache.InfiniteAbsoluteExpiration);
                            }
                            catch (Exception ex)
                            {
                                RzLogger.WriteLine(string.Format("Exception for loading plugin assembly: {0}", ex.Message));
                            }
                        }
                    }
                    else
                    {
                        RzLogger.UIPerformanceTimeLog("Loading plugin from cache Start - " + dllToLoad.FullName.Split(',').FirstOrDefault());
                        // For types [A, B] on a first call, A is created and cached, then B's turn
                        // fetches A's instance and calls OnPluginStart on it. A freshly created
                        // instance gets OnPluginStart only this way.
                        iRzConfiguratorPlugin = memoryCache.Get(dllToLoad.FullName.Split(',').FirstOrDefault()) as IRzConfiguratorPlugin;
                        RzLogger.UIPerformanceTimeLog("Loading plugin from cache End - " + dllToLoad.FullName.Split(',').FirstOrDefault());
                        // To call once per initilize
                        iRzConfiguratorPlugin.OnPluginStart();
                    }                    
                } 

                // If no type yielded an instance, this is null.
                return iRzConfiguratorPlugin;
            }
            catch(Exception ex)
            {
                // Logs the full exception with the current device's name. The return below then
                // hands back whatever instance was set before the failure, for example a cached
                // one whose OnPluginStart threw, and otherwise null.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
            return iRzConfiguratorPlugin;
        }

        /// <summary>
        /// Runs the same file search as GetPlugIn, then creates the plugin according to the device
        /// type. Standard caches one instance under a separate "_Macro" key, Toggled builds a new
        /// one on every call, and any other value returns null.
        /// </summary>
        public IRzConfiguratorPlugin GetPluginForMacro(string plugin, MacroPluginDeviceType macroPluginDeviceType)
        {
            IRzConfiguratorPlugin iRzConfiguratorPlugin = null;
            Type pluginBasetype = typeof(IRzConfiguratorPlugin);
            string[] result = null;
            try
            {
                if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    // These search branches repeat those of GetPlugIn, so a change to one set of
                    // paths needs the same change here.
                    result = Directory.GetFiles(pluginsPath, "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToLower() == "synapse" || plugin.ToLower() == "setting" || plugin.ToLower() == "profiles")
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    if (File.Exists(pluginsPath + "..\\Ixtelin.Synapse.UI\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "..\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI", "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                    else if (File.Exists(pluginsPath + "..\\Ixtelin.Profiles.UI\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "..\\Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI", "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                    else
                        result = Directory.GetFiles(pluginsPath, "Ixtelin." + textInfo.ToTitleCase(plugin.ToLower()).Replace(" ", "") + ".UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToUpper() == Constants.IXTELIN_CHROMA_MODULE)
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    if(File.Exists(pluginsPath + "\\..\\..\\Chroma Studio\\Ixtelin.ChromaStudio.UI\\Ixtelin.ChromaStudio.UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "\\..\\..\\Chroma Studio\\Ixtelin.ChromaStudio.UI\\", "Ixtelin.ChromaStudio.UI.dll", SearchOption.AllDirectories);
                    else
                    result = Directory.GetFiles(pluginsPath, "Ixtelin.ChromaStudio.UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToLower() == "hue")
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    result = Directory.GetFiles(pluginsPath + "\\..\\..\\Ixtelin.Welbevia.Hue\\", "Ixtelin.Welbevia.HueUI.dll", SearchOption.AllDirectories);
                }
                // Macro
                else if (plugin.ToUpper() == Constants.IXTELIN_MACRO_MODULE)
                {
                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                    result = Directory.GetFiles(pluginsPath, "Welbevia.Macros.Plugins.Main.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToLower() == "macroconnecteddevices")
                {
                    result = Directory.GetFiles(pluginsPath + "..\\..\\Macro\\Ixtelin.MacroConnectedDevices.UI\\", "Ixtelin.MacroConnectedDevices.UI.dll", SearchOption.AllDirectories);
                }
                else if (plugin.ToLower() == "macrocustomizedevice")
                {
                    result = Directory.GetFiles(pluginsPath + "\\..\\..\\Macro\\Ixtelin.Macros.Customize.UI\\", "Ixtelin.Macros.Customize.UI.dll", SearchOption.AllDirectories);
                }
                else
                {
                    DeviceInfo objDeviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                    uint productId = objDeviceInfo.Product_ID;
                    var devInfo = DeviceHelper.GetDeviceInstance(objDeviceInfo);
                    if (devInfo.ParentId != 0)
                    {
                        productId = DeviceHelper.GetDeviceInstance(objDeviceInfo).ParentId;
                    }

                    if (File.Exists(pluginsPath + "..\\..\\Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI\\Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI.dll"))
                        result = Directory.GetFiles(pluginsPath + "..\\..\\Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI\\", "Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI.dll", SearchOption.AllDirectories);
                    else
                        result = Directory.GetFiles(pluginsPath, "Ixtelin." + productId + "_" + objDeviceInfo.Edition_ID + ".UI.dll", SearchOption.AllDirectories);
                }
                if (!result.Any())
                {
                    RzLogger.WriteLogs(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, string.Format("ERROR: Device {0} plugin not found in output", ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name)));
                }

                Assembly dllToLoad;
                if (!ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(result[0]).Name, out dllToLoad))
                {
                    dllToLoad = Assembly.LoadFile(result[0]);
                }
                var types = dllToLoad.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList();
                if (macroPluginDeviceType== MacroPluginDeviceType.Standard)
                {
                    MemoryCache memoryCache = MemoryCache.Default;
                    foreach (Type item in types)
                    {
                        // The "_Macro" suffix keeps this entry apart from the one GetPlugIn stores
                        // for the same assembly, such as "Ixtelin.ChromaStudio.UI_Macro", so the
                        // two methods never share an instance.
                        if (!memoryCache.Contains(dllToLoad.FullName.Split(',').FirstOrDefault() + "_Macro"))
                        {
                            if (!item.IsAbstract)
                            {
                                // Creates an instance of the plugin.
                                try
                                {
                                    // string.Empty is passed as the single constructor argument,
                                    // so the type needs a public constructor that takes one
                                    // string. Without one the call throws, the catch logs it and
                                    // no instance is set.
                                    iRzConfiguratorPlugin = Activator.CreateInstance(item, string.Empty) as IRzConfiguratorPlugin;

                                    memoryCache.Add(dllToLoad.FullName.Split(',').FirstOrDefault() + "_Macro", iRzConfiguratorPlugin, ObjectCache.InfiniteAbsoluteExpiration);
                                }
                                catch (Exception ex)
                                {
                                    RzLogger.WriteLine(string.Format("Exception for loading plugin assembly: {0}", ex.Message));
                                }
                            }
                        }
                        else
                        {
                            // As in GetPlugIn, OnPluginStart runs only when the instance comes
                            // from the cache.
                            iRzConfiguratorPlugin = memoryCache.Get(dllToLoad.FullName.Split(',').FirstOrDefault() + "_Macro") as IRzConfiguratorPlugin;
                            // To call once per initilize
                            iRzConfiguratorPlugin.OnPluginStart();
                        }
                    }
                }
                else if(macroPluginDeviceType== MacroPluginDeviceType.Toggled)
                {
                    // Nothing is cached for Toggled devices, so each call gets new objects; when
                    // several types qualify, the last one created is returned.
                    foreach(Type item in types)
                    {
                        if (!item.IsAbstract)
                        {
                            // Creates an instance of the plugin.
                            try
                            {
                                iRzConfiguratorPlugin = Activator.CreateInstance(item, string.Empty) as IRzConfiguratorPlugin;
                            }
                            catch (Exception ex)
                            {
                                RzLogger.WriteLine(string.Format("Exception for loading plugin assembly: {0}", ex.Message));
                            }
                        }
                    }
                }
                return iRzConfiguratorPlugin;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
            return iRzConfiguratorPlugin;
        }

        /// <summary>
        /// Loads the top view for a given device, named by product, edition and layout. Example:
        /// "Ixtelin.1234_2_0.TopView.dll".
        /// </summary>
        public IRzConfiguratorPlugin GetTopView(DeviceInfo objDevice)
        {
            // A child device's top view is filed under its parent's product id, as in GetPlugIn.
            uint productId = objDevice.Product_ID;
            var devInfo = DeviceHelper.GetDeviceInstance(objDevice);
            if (devInfo.ParentId != 0)
            {
                productId = DeviceHelper.GetDeviceInstance(objDevice).ParentId;
            }
            IRzConfiguratorPlugin iRzConfiguratorPlugin = null;
            Type pluginBasetype = typeof(IRzConfiguratorPlugin);
            string[] result = null;

            // Only the device's own UI folder two levels above pluginsPath is searched. With no
            // try block here, a missing folder, or an empty result failing at result[0], throws to
            // the caller.
            result = Directory.GetFiles(pluginsPath + "..\\..\\Ixtelin." + productId + "_" + objDevice.Edition_ID + ".UI\\", "Ixtelin." + productId + "_" + objDevice.Edition_ID + "_" + objDevice.Layout + ".TopView.dll", SearchOption.AllDirectories);

            Assembly dllToLoad;
            if (!ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(result[0]).Name, out dllToLoad))
            {
                dllToLoad = Assembly.LoadFile(result[0]);
            }
            var types = dllToLoad.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList();
            // No cache is used here: each call creates new instances, and when several types
            // qualify, the last one wins.
            foreach (Type item in types)
            {
                if (!item.IsAbstract)
                {
                    // Creates an instance of the plugin.
                    try
                    {
                        iRzConfiguratorPlugin = dllToLoad.CreateInstance(item.FullName) as IRzConfiguratorPlugin;
                    }
                    catch (Exception ex)
                    {
                        RzLogger.WriteLine(string.Format("Exception for loading plugin assembly: {0}", ex.Message));
                    }
                }
            }
            return iRzConfiguratorPlugin;
        }

        /// <summary>
        /// Loads the macro module assembly from Macro.Dependencies and returns an instance of the
        /// exported type whose simple name equals entryPoint, cached under that type's full name.
        /// </summary>
        public global::Welbevia.Macros.Plugins.IMacroPluginLib.IMacroPlugin GetModulePlugIn(string plugin, string entryPoint)
        {
            string[] result = null;
            IMacroPlugin iMacroPlugin = null;
            // Only the macro module name is handled. For any other name result stays null,
            // result[0] throws NullReferenceException inside the try, and null is returned after
            // logging.
            if (plugin.ToUpper() == Constants.IXTELIN_MACRO_MODULE)
            {
                TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                // This search sits outside the try, so a missing Macro.Dependencies folder throws
                // to the caller.
                result = Directory.GetFiles(pluginsPath + "..\\..\\Macro\\Macro.Dependencies", "Welbevia.Macros.Plugins.Main.dll", SearchOption.AllDirectories);
            }            

            try
            {
                Assembly dllToLoad;
                if (!ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(result[0]).Name, out dllToLoad))
                {
                    dllToLoad = Assembly.LoadFile(result[0]);
                }

                // Matches on Name alone, not the namespace, and takes the first exported match. If
                // none matches, modulePluginType is null and reading its FullName below throws
                // into the catch.
                var modulePluginType = dllToLoad.GetExportedTypes().ToList().Where(p => p.Name == entryPoint).FirstOrDefault();

                MemoryCache memoryCache = MemoryCache.Default;
                // Keyed by the type's full name, so different entry points in the same assembly
                // are cached separately.
                if (!memoryCache.Contains(modulePluginType.FullName))
                {
                    iMacroPlugin = dllToLoad.CreateInstance(modulePluginType.FullName) as IMacroPlugin;
                    memoryCache.Add(modulePluginType.FullName, iMacroPlugin, ObjectCache.InfiniteAbsoluteExpiration);
                }
                else
                {
                    iMacroPlugin = memoryCache.Get(modulePluginType.FullName) as IMacroPlugin;
                    // InitializePlugin runs only when the plugin comes from the cache; a newly
                    // created plugin is returned without it.
                    iMacroPlugin.InitializePlugin();
                }
            }
            catch(Exception ex)
            {
                RzLogger.WriteLogs(string.Format("Problem loading the module {0} Stack Trace: ", plugin) + Environment.NewLine + ex.ToString());
            }
            return iMacroPlugin;
        }
    }
}
