/*
 * Finds, loads and instantiates the device's Chroma Studio UI plugin assembly and returns it as a
 * ControlInterface. The device ID is taken from the current device's parent when one exists and is
 * written back into both the shared CurrentDevice and the caller's DeviceInfo. Plugin instances
 * are new on every region-based call but otherwise kept in the process-wide MemoryCache, keyed by
 * assembly name. Any failure is logged and ends in null.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ChromaStudio.ControlInterface;
using Ixtelin.Welbevia.Logging;
using System.Runtime.Caching;

namespace Ixtelin.Welbevia.ChromaStudio.PluginFactory
{
    public static class PluginFactory
    {
        public static ControlInterface.ControlInterface getPlugin(DeviceInfo objLoadingDevice, bool IsRegionBased)
        {
            ControlInterface.ControlInterface instance = null;
            string strAssemblyName = string.Empty;
            try
            {
                DeviceInfo objLoadedDevice = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice ;
                // This changes the Product_ID of the shared application-wide CurrentDevice before
                // the parent lookup.
                objLoadedDevice.Product_ID = objLoadingDevice.Product_ID;
                uint VIDPID = objLoadedDevice.Product_ID;

                // A nonzero ParentId replaces the device's own ID when choosing which plugin file
                // to load.
                if( DeviceHelper.GetDeviceInstance(objLoadedDevice).ParentId != 0)
                {
                    VIDPID = DeviceHelper.GetDeviceInstance(objLoadedDevice).ParentId;
                }
                string[] dllList = null;

                // The caller's DeviceInfo also gets the resolved ID, so callers see the parent ID
                // after the call.
                objLoadingDevice.Product_ID  = VIDPID;

                strAssemblyName = "Ixtelin.Welbevia.ChromaStudio." + objLoadingDevice.Product_ID + "_" + objLoadingDevice.Edition_ID + ".UI.dll";
                RzLogger.WriteLogs("Loading of Chroma Studio Plugin: " + strAssemblyName);

                // The search runs from two folders above the base directory and into every
                // subfolder.
                dllList = Directory.GetFiles(UtilityFunctions.GetBaseDirectoryPath() + @"..\..\Chroma Studio\Devices\", strAssemblyName, SearchOption.AllDirectories);

                Assembly assemblyToLoad ;

                // If no file matches, dllList is empty and dllList[0] throws, which ends in the
                // catch and a null return. Modules already loaded are looked up by file name, for
                // example "Ixtelin.Welbevia.ChromaStudio.5_2.UI.dll".
                if(!ApplicationSetting._instance.Assemblies.TryGetValue( (new FileInfo(dllList[0])).Name, out assemblyToLoad))
                    assemblyToLoad = Assembly.LoadFile(dllList[0]);

                if (IsRegionBased)
                {
                    foreach (Type type in assemblyToLoad.GetExportedTypes())
                    {
                        // The first exported type is used and a new uncached instance is returned.
                        // If that type is not a ControlInterface, the result is null.
                        return assemblyToLoad.CreateInstance(type.FullName) as ControlInterface.ControlInterface;
                    }
                }
                else
                {
                    foreach (Type type in assemblyToLoad.GetExportedTypes())
                    {
                       MemoryCache OMCache = MemoryCache.Default;

                       // The cache key is the assembly's simple name, the text before the first
                       // comma of FullName. For example, "Ixtelin.Welbevia.ChromaStudio.5_2.UI,
                       // Version=…" gives "Ixtelin.Welbevia.ChromaStudio.5_2.UI".
                       if( ! OMCache.Contains(assemblyToLoad.FullName.Split(new char[]{','}).FirstOrDefault() ))
                       {
                           instance = assemblyToLoad.CreateInstance(type.FullName) as ControlInterface.ControlInterface;
                           // Entries never expire, so later calls reuse this instance for the rest
                           // of the process.
                           OMCache.Add(assemblyToLoad.FullName.Split(new char[]{','}).FirstOrDefault(),instance,ObjectCache.InfiniteAbsoluteExpiration);
                       }
                       else
                       {
                           // After the first type fills the cache, later loop passes only re-read
                           // that cached instance.
                           instance = OMCache.Get(assemblyToLoad.FullName.Split(new char[]{','}).FirstOrDefault()) as ControlInterface.ControlInterface;
                       }
                    }
                }
            }catch(Exception Ex)
            {
                // Nothing is rethrown. The method returns whatever instance holds at this point,
                // usually null.
                RzLogger.WriteLogs("Loading of Chroma Studio Plugin: " + strAssemblyName + Environment.NewLine + "Exception: " + Environment.NewLine + Ex.ToString());
            }
            return instance;
        }


    }
}
