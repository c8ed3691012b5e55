/*
 * Loads a device's UI defaults from a DeviceInstance.json file beside its UI package. The file
 * path is built from the device's product and edition IDs, and the JSON is then read and
 * deserialized with Newtonsoft.Json.
 */
using System;
using System.IO;
using Ixtelin.Welbevia.Logging;
using Newtonsoft.Json;
using Contract.Common;

namespace Ixtelin.Welbevia.Common
{
    public static class DeviceHelper
    {
        private const string _fileName = "DeviceInstance.json";

        /// <summary>
        /// A null device returns a default DeviceInstance, a read or parse error is logged and also
        /// leaves the default, and an empty path returns null.
        /// </summary>
        public static DeviceInstance GetDeviceInstance(Device device)
        {
            var instance = new DeviceInstance();

            if (device != null)
            {
                if (device.GetType() == typeof(DeviceInfo))
                {
                    device = UtilityFunctions.ConvertDevice((DeviceInfo)device);
                }

                try
                {
                    var jsonPath = GeJsonPath(device);
                    if (string.IsNullOrEmpty(jsonPath))
                    {
                        RzLogger.WriteLine("Json file does not exist for product: " + device.Product_ID);
                        return null;
                    }

                    using (StreamReader r = new StreamReader(jsonPath))
                    {
                        instance = JsonConvert.DeserializeObject<DeviceInstance>(r.ReadToEnd());
                    }
                }
                catch (Exception e)
                {
                    RzLogger.WriteLine($"Error: while getting Device Instance for product id: {device.Product_ID} Error: {e}");
                }
            }
            return instance;
        }

        private static string GeJsonPath(Device device)
        {
            if (device.Edition_ID is 0)
            {
                // Edition 0 uses a folder named by product alone: product 100 gives
                // ..\..\Ixtelin.100_0.UI\Defaults\100\DeviceInstance.json, while edition 2 gives
                // Ixtelin.100_2.UI\Defaults\100_2. The base path is joined by plain concatenation,
                // with no separator added.
                return Path.Combine(UtilityFunctions.GetBaseDirectoryPath() + "..\\..\\Ixtelin." + device.Product_ID + "_" + device.Edition_ID + ".UI", "Defaults", $@"{device.Product_ID}", _fileName);
            }
            else
            {
                return Path.Combine(UtilityFunctions.GetBaseDirectoryPath() + "..\\..\\Ixtelin." + device.Product_ID + "_" + device.Edition_ID + ".UI" , "Defaults", $@"{device.Product_ID}_{device.Edition_ID}", _fileName);
            }
        }
    }
}
