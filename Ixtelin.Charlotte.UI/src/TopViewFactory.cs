/*
 * Resolves the customize view for a device's layout. Each listed layout number looks for its own
 * TopView dll under the executing assembly's folder, reuses an assembly already held in the
 * application settings dictionary or loads it from disk, and passes its ICustomizeView types to
 * GetCachedObject. GetCachedObject keeps one view instance per assembly simple name in the
 * process-wide MemoryCache.Default, so repeated calls for the same layout return the same object.
 * Missing dlls and load failures fall back to a fresh built-in CharlotteCustomizeView, while
 * unlisted layouts share one cached built-in view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Windows;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.CharlotteCustomizeView;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Stateless static factory: the class has no fields, and all shared state lives in
    /// MemoryCache.Default and ApplicationSetting._instance.Assemblies.
    /// </summary>
    public class TopViewFactory
    {
        /// <summary>
        /// Any exception inside the switch, such as ReflectionTypeLoadException from GetTypes or a
        /// failed LoadFile, is logged and answered with a fresh built-in view; a null objdevice
        /// throws on the Layout read and takes the same path.
        /// </summary>
        public static ICustomizeView GetObject(DeviceInfo objdevice)
        {
            try
            {
                string _exeDirectory = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                string _rootDirectory = Path.GetDirectoryName(_exeDirectory);

                Assembly assembly = default(Assembly);
                // Every type assignable to this interface is passed on, and any abstract or
                // interface types among them are skipped later by GetCachedObject.
                Type pluginBasetype = typeof(ICustomizeView);
                string ucPath = string.Empty;
                string[] tempResolvedPath = null;

                // Each layout number maps to a module folder and dll of the same number, for
                // example layout 5 uses "Ixtelin.563_0_5.TopView\Ixtelin.563_0_5.TopView.dll". If
                // the dll is absent, an uncached built-in view is returned instead.
                switch (objdevice.Layout)
                {
                    // Layouts 2 to 12 and 15 to 17 each use a module folder named with their own
                    // number; the steps inside each case are the same.
                    case 2:
                        // Only the dll directly inside the module folder is checked; because the
                        // fallback view is not cached, two calls with the dll absent give two
                        // different objects.
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_2.TopView\\Ixtelin.563_0_2.TopView.dll") == true)
                        {
                            // File.Exists has just found the file at the top of the folder, so the
                            // recursive search has at least one match and index 0 is present.
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_2.TopView", "Ixtelin.563_0_2.TopView.dll", System.IO.SearchOption.AllDirectories);
                            // The settings dictionary is keyed by bare file name, e.g.
                            // "Ixtelin.563_0_2.TopView.dll"; a hit reuses the assembly already
                            // held there instead of loading the file.
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                // LoadFile loads this exact path; the result is not written back
                                // to the settings dictionary by this method.
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            // GetCachedObject returns the cached instance for this assembly if one
                            // exists, otherwise it creates and caches one from the first concrete
                            // type in the list.
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    // Layout 3 runs the same steps as layout 2 against the 563_0_3 folder:
                    // existence check, recursive search, settings lookup or load, cached instance.
                    case 3:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_3.TopView\\Ixtelin.563_0_3.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_3.TopView", "Ixtelin.563_0_3.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    // Layout 4's module has its own simple name and so its own cache entry,
                    // separate from every other layout's view.
                    case 4:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_4.TopView\\Ixtelin.563_0_4.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_4.TopView", "Ixtelin.563_0_4.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 5:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_5.TopView\\Ixtelin.563_0_5.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_5.TopView", "Ixtelin.563_0_5.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 6:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_6.TopView\\Ixtelin.563_0_6.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_6.TopView", "Ixtelin.563_0_6.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 7:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_7.TopView\\Ixtelin.563_0_7.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_7.TopView", "Ixtelin.563_0_7.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    // If layout 8's dll appears only after an earlier call returned the built-in
                    // view, the next call picks it up, since that fallback was never cached.
                    case 8:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_8.TopView\\Ixtelin.563_0_8.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_8.TopView", "Ixtelin.563_0_8.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 9:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_9.TopView\\Ixtelin.563_0_9.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_9.TopView", "Ixtelin.563_0_9.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    // From layout 10 onward the folder names carry two digits, e.g.
                    // "Ixtelin.563_0_10.TopView"; the steps are otherwise unchanged.
                    case 10:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_10.TopView\\Ixtelin.563_0_10.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_10.TopView", "Ixtelin.563_0_10.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 11:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_11.TopView\\Ixtelin.563_0_11.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_11.TopView", "Ixtelin.563_0_11.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 12:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_12.TopView\\Ixtelin.563_0_12.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_12.TopView", "Ixtelin.563_0_12.TopView.dll", System.IO.SearchOption.AllDirectories);

                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            else
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }

                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    // Layouts 13 and 18 share one case and both resolve the 563_0_18 module, so
                    // they also share its cached view; layout 14 has no case and falls to default.
                    case 13:
                    case 18:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_18.TopView\\Ixtelin.563_0_18.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_18.TopView", "Ixtelin.563_0_18.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    // Layout 15, like 16 and 17 below, follows the same pattern with its own
                    // numbered folder.
                    case 15:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_15.TopView\\Ixtelin.563_0_15.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_15.TopView", "Ixtelin.563_0_15.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 16:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_16.TopView\\Ixtelin.563_0_16.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_16.TopView", "Ixtelin.563_0_16.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }
                    case 17:
                        if (File.Exists(_exeDirectory + "\\Ixtelin.563_0_17.TopView\\Ixtelin.563_0_17.TopView.dll") == true)
                        {
                            tempResolvedPath = Directory.GetFiles(_exeDirectory + "\\Ixtelin.563_0_17.TopView", "Ixtelin.563_0_17.TopView.dll", System.IO.SearchOption.AllDirectories);
                            if (Welbevia.Common.ApplicationSetting._instance.Assemblies.TryGetValue(new FileInfo(tempResolvedPath[0]).Name, out assembly) == false)
                            {
                                assembly = Assembly.LoadFile(tempResolvedPath[0]);
                            }
                            return GetCachedObject(assembly.GetTypes().Where(t => pluginBasetype.IsAssignableFrom(t)).ToList(), assembly);
                        }
                        else
                        {
                            return new CharlotteCustomizeView();
                        }

                    // Layout 1, layout 14 and any value outside the listed cases, including zero
                    // and negatives, share one built-in view cached under a fixed key, so unlike
                    // the missing-dll fallback it is the same object on every call.
                    default:
                        var cache = MemoryCache.Default;
                        string key = "Ixtelin.521_0_1.TopView";

                        // On the first call the new view is stored with no time-based expiry and
                        // returned directly; later calls take the Get below.
                        if (!cache.Contains(key))
                        {
                            var areaPlugin = new CharlotteCustomizeView();
                            cache.Add(key, areaPlugin, ObjectCache.InfiniteAbsoluteExpiration);

                            return areaPlugin;
                        }

                        // Get returns null if the entry is no longer in the cache, so this branch
                        // can hand back null.
                        ICustomizeView oCustomizeView = cache.Get(key) as ICustomizeView;
                            return oCustomizeView;
                }
            }
            catch (Exception e)
            {
                // Concatenating the exception appends its full text, including the stack trace;
                // the returned view is a fresh instance, not the cached default.
                RzLogger.WriteLine("Error while getting view for CharlotteCustomizeView and loading the default layout:" + e);
                return new CharlotteCustomizeView();
            }
            
        }

        /// <summary>
        /// The cache key is the assembly's simple name, the part of FullName before the first
        /// comma: "Ixtelin.563_0_5.TopView, Version=..., Culture=neutral, PublicKeyToken=null"
        /// gives "Ixtelin.563_0_5.TopView". Because the key depends only on the assembly, each
        /// assembly yields at most one cached view, from whichever concrete type is reached first.
        /// </summary>
        public static ICustomizeView GetCachedObject(List<Type> plugins,Assembly assembly)
        {
            // The cache check sits inside the loop, but every path that finds the key or builds an
            // instance returns, so only abstract types at the head of the list cause another pass.
            foreach (Type item in plugins)
            {

                var cache = MemoryCache.Default;

                if (!cache.Contains(assembly.FullName.Split(',').FirstOrDefault()))
                {

                    // Abstract classes and interfaces cannot be instantiated, so they are skipped
                    // and the loop moves on to the next type.
                    if (!item.IsAbstract)
                    {
                        try
                        {
                            // CreateInstance uses the public parameterless constructor; a type
                            // without one throws MissingMethodException, which is caught below.
                            var areaPlugin = assembly.CreateInstance(item.FullName) as ICustomizeView;

                            // Stored with no time-based expiry, so later calls for the same
                            // assembly, including from layouts 13 and 18 that share one, get this
                            // same object.
                            cache.Add((assembly.FullName.Split(',')).FirstOrDefault(), areaPlugin, ObjectCache.InfiniteAbsoluteExpiration);
                            return areaPlugin;
                        }
                        catch (Exception ex)
                        {
                            // A failed construction is not cached, so the next call for this
                            // assembly tries CreateInstance again.
                            return new CharlotteCustomizeView();
                        }
                    }
                }
                else
                {
                    // A cached entry is returned even when the current type is abstract, since
                    // this branch does not look at item.
                    ICustomizeView oCustomizeView = cache.Get(assembly.FullName.Split(',').FirstOrDefault()) as ICustomizeView;
                    return oCustomizeView;
                }
            }

            // Reached when the list is empty or holds only abstract types; nothing is cached, so
            // the type scan repeats on the next call.
            return new CharlotteCustomizeView();
        }


    }
}
