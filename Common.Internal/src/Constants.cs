/*
 * Holds a vendor id and the service's folder paths, all under the machine-wide common application
 * data folder, plus a UI log folder looked up in the registry. Every path property builds its
 * string again on each read and caches nothing.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Common.Internal
{
    public static class Constants
    {
        public static uint IXTELIN_VID => 5426u;
        public static string IXTELIN_BINARY_STAGING => $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Ixtelin\\Welbevia\\Service\\Staging\\Bin";
        public static string IXTELIN_DEVICE_STAGING => $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Ixtelin\\Welbevia\\Service\\Staging\\Device";
        public static string IXTELIN_BIN => $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Ixtelin\\Welbevia\\Service\\Bin";
        public static string IXTELIN_LIB => $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Ixtelin\\Welbevia\\Service\\Lib";
        public static string IXTELIN_SERVICE_LOG => $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Ixtelin\\Welbevia\\Log";

        public static string IXTELIN_UI_LOG
        {
            get
            {
                // This fallback is returned when the registry key or its InstallDir value is
                // missing or the value is an empty string.
                var returnVal = "C:\\Program Files (x86)\\Ixtelin\\Welbevia\\UI\\Logs";

                const string subKey = "SOFTWARE\\Ixtelin\\Welbevia\\IxtelinSynapse";
                const string strKey = "InstallDir";

                // OpenSubKey returns null when the key is absent, and the using block disposes of
                // the key once it has been read.
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey))
                {
                    if (key != null && key.GetValue(strKey) != null)
                    {
                        var strTemp = key.GetValue(strKey) as string;
                        if (strTemp != string.Empty)
                        {
                            // For example, an InstallDir of D:\Apps gives D:\Apps\UI\Logs.
                            returnVal = Path.Combine(strTemp, "UI", "Logs");
                        }
                    }
                }

                return returnVal;
            }
        }

        /// <summary>
        /// This is the Devices subfolder of the IXTELIN_BIN path.
        /// </summary>
        public static string IXTELIN_DEVICE => $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Ixtelin\\Welbevia\\Service\\Bin\\Devices";
    }
}
